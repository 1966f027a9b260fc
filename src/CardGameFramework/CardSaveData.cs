/*
 * Serializable shapes for a saved game, and the step that fills them. CardData keeps a card's
 * suit, value, slot and face-down count. CardMoveData is one undo entry whose MoveType chooses
 * which of its fields counts. ClassicSolitaireGameData gathers the stats, table, stock,
 * foundations and undo list. CardJson fills it from a live SpiderSolitaireLogic and the static
 * stat holders, then writes it with Newtonsoft Json.
 */
using System.Collections.Generic;

namespace CardGameFramework
{
    /// <summary>
    /// One card in a save: Number 0 means "no card".
    /// </summary>
    [System.Serializable]
    public struct CardData
    {
        public CardType Suit;
        public int Number;
        /// <summary>
        /// Table position as row * 10 + column; new stock cards carry the default -1.
        /// </summary>
        public int Slot;
        /// <summary>
        /// How many cards cover it face down; more than 0 means the card is face down.
        /// </summary>
        public int Blockers;

        /// <summary>
        /// Only suit and value come from card; the caller supplies slot and blockers, as ToCardData
        /// passes the behaviour's own.
        /// </summary>
        public CardData(Card card, int slot, int blockers = 0)
        {
            Suit = card.GetCardSuit();
            Number = card.GetCardIntValue();
            Slot = slot;
            Blockers = blockers;
        }
    }

    /// <summary>
    /// On load, ValidGameMove and AutoMoveToFoundation have their own loaders, and any other value
    /// becomes a plain dealt-row move.
    /// </summary>
    public enum MoveType
    {
        ValidGameMove,
        DrawCard,
        RefreshDeck,
        AutoMoveToFoundation
    }

    /// <summary>
    /// One undo entry in a save; the field that MoveType names is filled.
    /// </summary>
    [System.Serializable]
    public class CardMoveData
    {
        public MoveType MoveType;
        public int numberOfCardsDraw;
        public ClassicSolitaireMoveData classicValidMove;
        public List<PyramidCardMoveData> pyramidValidMove;
        public SpiderFoundationMoveData spiderFoundationMove;
    }

    [System.Serializable]
    public class ClassicSolitaireMoveData
    {
        public CardData movedCard;
        public CardData blockedCard;
        public CardData previousParentCard;
        public int previousSlot;
    }

    [System.Serializable]
    public class SpiderFoundationMoveData
    {
        public CardData KingCard;
        public CardData UnblockCard;
        /// <summary>
        /// The live foundation move is built from the tap or dealt row that completed the run, and
        /// it takes that entry's place in the undo list.
        /// </summary>
        public CardMoveData previousMove;
        public int TopMostSlot;
    }

    [System.Serializable]
    public class PyramidCardMoveData
    {
        public CardData card;
        public List<ValidMoveInfo> moveInfo;
        public List<CardData> blockedCards = new List<CardData>();
    }

    /// <summary>
    /// The stats and settings of a saved game.
    /// </summary>
    [System.Serializable]
    public class CardGameData
    {
        public int NumberOfSuits;
        public int GameMode;
        public int ScoreCount;
        public int MovesCount;
        public float GameTimer;
        public int NumberOfCombo;
        public int NumberOfDrawCard;
        public List<int> PreviousMovePoints;
        /// <summary>
        /// On resume this goes back through the UndoCount setter, which keeps the higher current
        /// count while undo is unlimited.
        /// </summary>
        public int UndoCount;
    }

    /// <summary>
    /// A saved game: its stats and everything that rebuilds the table.
    /// </summary>
    [System.Serializable]
    public class ClassicSolitaireGameData
    {
        public CardGameData cardGameData;
        /// <summary>
        /// Parent and child links are not saved; after rebuilding each card at its Slot,
        /// LinkColumns relinks them from the slot numbers.
        /// </summary>
        public List<CardData> cardsOnTable = new List<CardData>();
        /// <summary>
        /// The stock, bottom row first, ten cards a row in column order.
        /// </summary>
        public List<CardData> cardsOnDeck = new List<CardData>();
        /// <summary>
        /// One inner list per foundation, bottom card first; on load, lists beyond the number of
        /// foundations are skipped.
        /// </summary>
        public List<List<CardData>> foundations = new List<List<CardData>>();
        public List<CardMoveData> moves = new List<CardMoveData>();
    }

    public static class CardJson
    {
        public static CardData ToCardData(CardBehaviour card)
        {
            return new CardData(card.GetCard(), card.CardSlot, card.numberOfBlockerCards);
        }

        public static string ConvertClassicDataToJSON(SpiderSolitaireLogic logic)
        {
            ClassicSolitaireGameData data = new ClassicSolitaireGameData();
            // Stats come from static holders, not from logic, so they must already belong to this
            // game when this runs.
            data.cardGameData = new CardGameData
            {
                NumberOfSuits = SpiderSolitaireLogic.NumberOfSuitsSelected,
                GameMode = (int)GameModeManager.currentGameMode,
                ScoreCount = StatTrackingManager.PlayerScore,
                MovesCount = StatTrackingManager.PlayerMoves,
                GameTimer = StatTrackingManager.GameTimer,
                NumberOfCombo = StatTrackingManager.NumberOfCombo,
                NumberOfDrawCard = StatTrackingManager.numberOfDrawCard,
                PreviousMovePoints = StatTrackingManager.PreviousMovePoints,
                UndoCount = CardGamelogic.UndoCount
            };

            foreach (CardBehaviour card in logic.CardsOnTable)
            {
                data.cardsOnTable.Add(ToCardData(card));
            }
            foreach (CardBehaviour card in logic.CardsOnDeck)
            {
                data.cardsOnDeck.Add(ToCardData(card));
            }
            // ConvertAll keeps each foundation's order, so the cards restack the same way on load.
            foreach (CardFoundation foundation in logic.Foundations)
            {
                data.foundations.Add(foundation.CardsOnFoundation.ConvertAll(ToCardData));
            }
            // Without an UndoController the save holds no moves.
            if (UndoController.Instance != null)
            {
                foreach (CardMove move in UndoController.Instance.MoveList)
                {
                    data.moves.Add(move.ToCardMoveData());
                }
            }

            // By default Newtonsoft writes public fields and writes enums such as MoveType as
            // numbers.
            return Newtonsoft.Json.JsonConvert.SerializeObject(data);
        }
    }
}
