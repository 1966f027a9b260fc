using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;
using UnityEngine;

/// <summary>
/// The rules and the table of Spider Solitaire: ten columns (slot = row * 10 + column), a stock
/// of five rows, and eight foundations for full King-to-Ace runs of one suit.
/// </summary>
public class SpiderSolitaireLogic : CardGamelogic
{
    public static int NumberOfSuitsSelected = 1;
    public static ClassicSolitaireGameData savedData;
    public static AutoCompleteController autoCompleteController;

    public GameObject[] TutorialArrows = new GameObject[0];
    public float dealInterval = 0.02f;

    public List<CardFoundation> Foundations = new List<CardFoundation>();

    /// <summary>
    /// The last card of each column that holds cards, in column order.
    /// </summary>
    public List<CardBehaviour> AvailableCards = new List<CardBehaviour>();

    /// <summary>
    /// The columns (their first slot) that hold no card.
    /// </summary>
    public List<int> EmptySlots = new List<int>();

    /// <summary>
    /// A move that the solver found: the card at fromSlot, with its run, to the column toColumn.
    /// </summary>
    public struct SolverMove
    {
        public int fromSlot;
        public int toColumn;
    }

    List<SolverMove> autoCompleteMoves;

    SpiderSolitaireLayout Layout
    {
        get { return (SpiderSolitaireLayout)cardGameLayout; }
    }

    protected virtual void OnDisable()
    {
        isCardMoving = false;
    }

    public static bool IsSameSuit(Card a, Card b)
    {
        return a.GetCardSuit() == b.GetCardSuit();
    }

    /// <summary>
    /// True when child is one lower than parent, e.g. a 4 under a 5.
    /// </summary>
    public static bool IsCorrectOrder(Card parent, Card child)
    {
        return parent.GetCardIntValue() == child.GetCardIntValue() + 1;
    }

    /// <summary>
    /// The index of the best card to put card on: one higher of the same suit, else one higher of
    /// any suit; -1 when none fits.
    /// </summary>
    public static int BestTarget(Card card, List<Card> candidates)
    {
        int anySuit = -1;
        for (int i = 0; i < candidates.Count; i++)
        {
            if (!IsCorrectOrder(candidates[i], card))
            {
                continue;
            }
            if (IsSameSuit(candidates[i], card))
            {
                return i;
            }
            if (anySuit < 0)
            {
                anySuit = i;
            }
        }
        return anySuit;
    }

    #region DEAL

    public override void DealCards()
    {
        StartTable(PlayerStateController.HasSavedData);
    }

    /// <summary>
    /// Deals a new game with the same number of suits.
    /// </summary>
    public void RestartGame()
    {
        if (RestartGameEvent != null)
        {
            RestartGameEvent(this);
        }
        StartTable(false);
    }

    void StartTable(bool resume)
    {
        ClearTable();
        for (int i = 0; i < Constants.NUM_FOUNDATIONS; i++)
        {
            Foundations.Add(new CardFoundation(CardType.Spades, cardGameLayout.GetTopPileTransform(i)));
        }

        if (resume)
        {
            RebuildSavedTable();
            UndoCount = PlayerStateController.m_CardGameData.UndoCount;
        }
        else
        {
            PlaceNewDeck(CreateDeck());
            UndoCount = UNDO_COUNT;
        }
        StartCoroutine(DealSequence(resume));
    }

    void ClearTable()
    {
        StopAllCoroutines();
        List<CardBehaviour> all = CardsOnTable.Concat(CardsOnDeck).Concat(DrawnCards).Concat(Foundations.SelectMany(f => f.CardsOnFoundation)).ToList();
        foreach (CardBehaviour card in all)
        {
            Destroy(card.gameObject);
        }
        CardsOnTable.Clear();
        CardsOnDeck.Clear();
        DrawnCards.Clear();
        Foundations.Clear();
        AvailableCards.Clear();
        isFinishDealCard = false;
        isCardMoving = false;
        autoCompleteMoves = null;
    }

    CardDeck CreateDeck()
    {
        SpiderSolitaireDeckCreation creation = new SpiderSolitaireDeckCreation(cardGameLayout, CardsPerDraw, NumberOfSuitsSelected);
        if (GameModeManager.currentGameMode == GameModeManager.GameMode.Tutorial)
        {
            return creation.GenerateTutorialDeck();
        }
        return creation.GenerateSpiderDeck(NumberOfSuitsSelected);
    }

    /// <summary>
    /// Slot k of the first 54 gets the deck's card at index 103 - k; the other 50 make the stock,
    /// whose top row (DeckHolders[4]) is dealt first.
    /// </summary>
    void PlaceNewDeck(CardDeck deck)
    {
        // Every card but the last of its column lies face down, covered by the card below it.
        int tableCards = deck.cards.Count - 5 * Constants.NUM_CARD_COLUMNS;
        for (int slot = 0; slot < tableCards; slot++)
        {
            AddTableCard(deck.cards[deck.cards.Count - 1 - slot], slot, slot + Constants.NUM_CARD_COLUMNS < tableCards ? 1 : 0);
        }
        for (int i = 0; i < 5 * Constants.NUM_CARD_COLUMNS; i++)
        {
            int row = i / Constants.NUM_CARD_COLUMNS;
            AddStockCard(deck.cards[row * Constants.NUM_CARD_COLUMNS + Constants.NUM_CARD_COLUMNS - 1 - i % Constants.NUM_CARD_COLUMNS], i);
        }
        LinkColumns();
    }

    void RebuildSavedTable()
    {
        foreach (CardData data in savedData.cardsOnTable)
        {
            AddTableCard(Card.GetCardFromJSON(data), data.Slot, data.Blockers);
        }
        for (int i = 0; i < savedData.cardsOnDeck.Count; i++)
        {
            AddStockCard(Card.GetCardFromJSON(savedData.cardsOnDeck[i]), i);
        }
        for (int f = 0; f < savedData.foundations.Count && f < Foundations.Count; f++)
        {
            Transform pile = Foundations[f].FoundationTransform;
            foreach (CardData data in savedData.foundations[f])
            {
                CardBehaviour card = CreateCard(Card.GetCardFromJSON(data), pile);
                card.transform.position = pile.position - new Vector3(0, 0, cardGameLayout.offsetOnZ * Foundations[f].CardsOnFoundation.Count);
                card.CardSlot = data.Slot;
                card.myCardList = Foundations[f].CardsOnFoundation;
                card.myCardList.Add(card);
                card.isDealt = true;
            }
        }
        LinkColumns();
    }

    void AddTableCard(Card card, int slot, int blockers)
    {
        CardBehaviour cb = CreateCard(card, Layout.DeckHolders[4]);
        cb.transform.position = Layout.DeckHolders[4].position;
        cb.CardSlot = slot;
        cb.numberOfBlockerCards = blockers;
        cb.Interactable = blockers == 0;
        cb.myCardList = CardsOnTable;
        CardsOnTable.Add(cb);
    }

    /// <summary>
    /// Stock card i lies in row i / 10 (DeckHolders[row]) and goes to column i % 10.
    /// </summary>
    void AddStockCard(Card card, int i)
    {
        Transform holder = Layout.DeckHolders[i / Constants.NUM_CARD_COLUMNS];
        CardBehaviour cb = CreateCard(card, holder);
        cb.transform.position = holder.position - new Vector3(0, 0, cardGameLayout.offsetOnZ * (i % Constants.NUM_CARD_COLUMNS));
        cb.myCardList = CardsOnDeck;
        CardsOnDeck.Add(cb);
    }

    /// <summary>
    /// Hangs each card on the card above it; a face-down card is covered by the card below it.
    /// </summary>
    void LinkColumns()
    {
        foreach (CardBehaviour card in CardsOnTable)
        {
            card.parentCard = CardsOnTable.Find(c => c.CardSlot == card.CardSlot - Constants.NUM_CARD_COLUMNS);
            if (card.parentCard != null)
            {
                card.parentCard.childCard = card;
            }
        }
        foreach (CardBehaviour card in CardsOnTable.Where(c => c.numberOfBlockerCards > 0 && c.childCard != null))
        {
            card.childCard.BlockedCards.Add(card);
        }
    }

    Transform HangingPoint(CardBehaviour card)
    {
        return card.parentCard != null ? card.parentCard.transform.GetChild(0) : cardGameLayout.CardHolder;
    }

    IEnumerator DealSequence(bool resume)
    {
        Coroutine last = null;
        foreach (CardBehaviour card in CardsOnTable.OrderBy(c => c.CardSlot).ToList())
        {
            last = StartCoroutine(card.MoveCardCoroutine(GetSlotPosition(card.CardSlot), cardMoveTime, HangingPoint(card)));
            yield return new WaitForSeconds(dealInterval);
        }
        if (last != null)
        {
            yield return last;
        }

        if (resume && UndoController.Instance != null)
        {
            UndoController.Instance.MoveList = savedData.moves.Select(LoadMove).ToList();
        }
        UpdateAvailableCards();
        KeepColumnsOnScreen();
        isFinishDealCard = true;
        if (FinishDealCardsEvent != null)
        {
            FinishDealCardsEvent(this);
        }
        CheckAutoComplete();
    }

    CardMove LoadMove(CardMoveData move)
    {
        if (move.MoveType == MoveType.ValidGameMove)
        {
            return ValidSpiderSolitaireCardMove.LoadMoveFromSaveData(this, move);
        }
        if (move.MoveType == MoveType.AutoMoveToFoundation)
        {
            return SpiderCardToFoundationMove.LoadAutoMoveToFoundation(this, move);
        }
        return new SpiderDrawnCardMove(this);
    }

    #endregion

    #region MOVES

    void UpdateAvailableCards()
    {
        AvailableCards.Clear();
        EmptySlots.Clear();
        for (int column = 0; column < Constants.NUM_CARD_COLUMNS; column++)
        {
            CardBehaviour last = CardsOnTable.Where(c => c.CardSlot >= 0 && c.CardSlot % Constants.NUM_CARD_COLUMNS == column).OrderBy(c => c.CardSlot).LastOrDefault();
            if (last == null)
            {
                EmptySlots.Add(column);
            }
            else
            {
                AvailableCards.Add(last);
            }
        }
    }

    public override void OnCardTapped(CardBehaviour card)
    {
        if (!isFinishDealCard || isCardMoving || !card.Interactable || card.numberOfBlockerCards > 0 || card.myCardList != CardsOnTable)
        {
            return;
        }

        CardBehaviour target;
        int emptySlot;
        if (!IsRunToBottom(card) || !FindPlace(card, out target, out emptySlot))
        {
            if (InValidMoveEvent != null)
            {
                InValidMoveEvent(this);
            }
            return;
        }
        StartCoroutine(MoveRunSequence(card, target, emptySlot));
    }

    /// <summary>
    /// True when the cards below card are one suit, each one lower than the card above.
    /// </summary>
    static bool IsRunToBottom(CardBehaviour card)
    {
        for (CardBehaviour c = card; c.childCard != null; c = c.childCard)
        {
            if (!IsSameSuit(c.GetCard(), c.childCard.GetCard()) || !IsCorrectOrder(c.GetCard(), c.childCard.GetCard()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A card one higher of the same suit, else of any suit, else the first empty column (not for
    /// a card that already heads its column).
    /// </summary>
    bool FindPlace(CardBehaviour card, out CardBehaviour target, out int emptySlot)
    {
        int column = card.CardSlot % Constants.NUM_CARD_COLUMNS;
        List<CardBehaviour> candidates = AvailableCards.Where(c => c.CardSlot % Constants.NUM_CARD_COLUMNS != column).ToList();
        int best = BestTarget(card.GetCard(), candidates.ConvertAll(c => c.GetCard()));
        target = best >= 0 ? candidates[best] : null;
        emptySlot = target == null && card.parentCard != null && EmptySlots.Count > 0 ? EmptySlots[0] : -1;
        return target != null || emptySlot >= 0;
    }

    IEnumerator MoveRunSequence(CardBehaviour card, CardBehaviour target, int emptySlot)
    {
        CardBehaviour blocked = card.BlockedCards.Count > 0 ? card.BlockedCards[0] : null;
        ValidSpiderSolitaireCardMove move = new ValidSpiderSolitaireCardMove(card, card.parentCard, card.CardSlot, blocked);
        RecordMove(move);
        if (ValidMoveEvent != null)
        {
            ValidMoveEvent(this, card);
        }

        if (target != null)
        {
            yield return MoveToCard(card, target, false);
        }
        else
        {
            yield return MoveToSlot(card, emptySlot, false);
        }
        yield return MoveCompletedRuns(move, null);
        CheckAutoComplete();
    }

    public IEnumerator MoveToCard(CardBehaviour card, CardBehaviour target, bool isUndo)
    {
        yield return MoveCardToPlace(card, target, target.CardSlot + Constants.NUM_CARD_COLUMNS, isUndo);
    }

    public IEnumerator MoveToSlot(CardBehaviour card, int slot, bool isUndo)
    {
        yield return MoveCardToPlace(card, null, slot, isUndo);
    }

    /// <summary>
    /// Hangs card (with the cards below it) on target, or puts it in slot when target is null.
    /// A move that is not an undo turns up the cards that card covered.
    /// </summary>
    IEnumerator MoveCardToPlace(CardBehaviour card, CardBehaviour target, int slot, bool isUndo)
    {
        isCardMoving = true;
        if (card.myCardList != CardsOnTable)
        {
            TransferCardToNewCardList(card, CardsOnTable, cardGameLayout.CardHolder, true);
        }
        else
        {
            card.transform.SetParent(cardGameLayout.CardHolder);
        }
        if (card.parentCard != null)
        {
            card.parentCard.childCard = null;
        }
        card.parentCard = target;
        if (target != null)
        {
            target.childCard = card;
        }
        SetSlot(card, slot);
        if (!isUndo)
        {
            UnblockCards(card);
        }
        UpdateAvailableCards();

        yield return card.MoveCardCoroutine(GetSlotPosition(slot), cardMoveTime, HangingPoint(card));
        KeepColumnsOnScreen();
        isCardMoving = false;
    }

    static void SetSlot(CardBehaviour card, int slot)
    {
        for (CardBehaviour c = card; c != null; c = c.childCard)
        {
            c.CardSlot = slot;
            slot += Constants.NUM_CARD_COLUMNS;
        }
    }

    static void UnblockCards(CardBehaviour card)
    {
        foreach (CardBehaviour blocked in card.BlockedCards)
        {
            blocked.numberOfBlockerCards = Mathf.Max(0, blocked.numberOfBlockerCards - 1);
            blocked.Interactable = blocked.numberOfBlockerCards == 0;
        }
        card.BlockedCards.Clear();
    }

    /// <summary>
    /// Turns blocked face down again, covered by blocker.
    /// </summary>
    public void BlockCard(CardBehaviour blocker, CardBehaviour blocked)
    {
        blocker.BlockedCards.Add(blocked);
        blocked.numberOfBlockerCards++;
        blocked.Interactable = false;
    }

    void RecordMove(CardMove move)
    {
        if (UndoController.Instance != null)
        {
            UndoController.Instance.MoveList.Add(move);
        }
    }

    /// <summary>
    /// Deals a row from the stock: one face-up card on each column.
    /// </summary>
    public void DrawCards()
    {
        if (!isFinishDealCard || isCardMoving || CardsOnDeck.Count < Constants.NUM_CARD_COLUMNS)
        {
            return;
        }
        StartCoroutine(DrawCardsSequence());
    }

    IEnumerator DrawCardsSequence()
    {
        isCardMoving = true;
        SpiderDrawnCardMove move = new SpiderDrawnCardMove(this);
        RecordMove(move);

        List<CardBehaviour> row = CardsOnDeck.GetRange(CardsOnDeck.Count - Constants.NUM_CARD_COLUMNS, Constants.NUM_CARD_COLUMNS);
        List<CardBehaviour> bottoms = Enumerable.Range(0, Constants.NUM_CARD_COLUMNS).Select(col => AvailableCards.Find(c => c.CardSlot % Constants.NUM_CARD_COLUMNS == col)).ToList();
        Coroutine last = null;
        for (int column = 0; column < row.Count; column++)
        {
            CardBehaviour card = row[column];
            TransferCardToNewCardList(card, CardsOnTable, cardGameLayout.CardHolder, true);
            card.parentCard = bottoms[column];
            if (card.parentCard != null)
            {
                card.parentCard.childCard = card;
            }
            card.CardSlot = card.parentCard != null ? card.parentCard.CardSlot + Constants.NUM_CARD_COLUMNS : column;
            card.Interactable = true;
            last = StartCoroutine(card.MoveCardCoroutine(GetSlotPosition(card.CardSlot), cardMoveTime, HangingPoint(card), true, null, column * dealInterval));
        }
        UpdateAvailableCards();
        yield return last;
        KeepColumnsOnScreen();
        isCardMoving = false;

        if (DrawCardEvent != null)
        {
            DrawCardEvent(this, row[row.Count - 1]);
        }
        yield return MoveCompletedRuns(null, move);
        CheckAutoComplete();
    }

    /// <summary>
    /// Takes the last dealt row (the last card of each column) back into the stock.
    /// </summary>
    public IEnumerator UndoDrawnSpiderCardSequence()
    {
        isCardMoving = true;
        UpdateAvailableCards();
        int row = CardsOnDeck.Count / Constants.NUM_CARD_COLUMNS;
        Transform holder = Layout.DeckHolders[row];
        Coroutine last = null;
        foreach (CardBehaviour card in AvailableCards.ToList())
        {
            if (card.parentCard != null)
            {
                card.parentCard.childCard = null;
                card.parentCard = null;
            }
            int column = card.CardSlot % Constants.NUM_CARD_COLUMNS;
            TransferCardToNewCardList(card, CardsOnDeck, holder, true);
            card.CardSlot = -1;
            card.Interactable = false;
            Vector3 target = holder.position - new Vector3(0, 0, cardGameLayout.offsetOnZ * column);
            last = StartCoroutine(card.MoveCardCoroutine(target, cardMoveTime, holder, false, null, column * dealInterval, 0, false));
        }
        UpdateAvailableCards();
        if (last != null)
        {
            yield return last;
        }
        isCardMoving = false;
    }

    /// <summary>
    /// Sends each full King-to-Ace run of one suit at the end of a column to the next empty
    /// foundation; the undo entry of the move or row that completed it goes into its own.
    /// </summary>
    IEnumerator MoveCompletedRuns(ValidSpiderSolitaireCardMove move, SpiderDrawnCardMove drawMove)
    {
        foreach (CardBehaviour bottom in AvailableCards.ToList())
        {
            CardBehaviour king = CompletedRunKing(bottom);
            if (king == null)
            {
                continue;
            }

            SpiderCardToFoundationMove foundationMove = new SpiderCardToFoundationMove(this, king, move, drawMove);
            if (UndoController.Instance != null)
            {
                List<CardMove> moves = UndoController.Instance.MoveList;
                int index = moves.LastIndexOf((CardMove)move ?? drawMove);
                if (index >= 0)
                {
                    moves[index] = foundationMove;
                }
                else
                {
                    moves.Add(foundationMove);
                }
            }
            move = null;
            drawMove = null;

            yield return MoveRunToFoundation(king);
            if (CardMovedToPileEvent != null)
            {
                CardMovedToPileEvent(this);
            }
        }

        if (Foundations.All(f => f.CardsOnFoundation.Count == 13))
        {
            UIManager.Instance.ChangeState(UIState.GAME_WIN);
        }
    }

    static CardBehaviour CompletedRunKing(CardBehaviour bottom)
    {
        if (bottom == null || bottom.GetCard().GetCardIntValue() != 1)
        {
            return null;
        }
        CardBehaviour card = bottom;
        while (card.parentCard != null && card.parentCard.numberOfBlockerCards == 0 && IsSameSuit(card.parentCard.GetCard(), card.GetCard()) && IsCorrectOrder(card.parentCard.GetCard(), card.GetCard()))
        {
            card = card.parentCard;
        }
        return card.GetCard().GetCardIntValue() == 13 ? card : null;
    }

    IEnumerator MoveRunToFoundation(CardBehaviour king)
    {
        isCardMoving = true;
        CardFoundation foundation = Foundations.First(f => f.CardsOnFoundation.Count == 0);
        List<CardBehaviour> run = new List<CardBehaviour>();
        for (CardBehaviour c = king; c != null; c = c.childCard)
        {
            run.Insert(0, c);
        }
        if (king.parentCard != null)
        {
            king.parentCard.childCard = null;
        }
        UnblockCards(king);

        for (int i = 0; i < run.Count; i++)
        {
            CardBehaviour card = run[i];
            card.parentCard = null;
            card.childCard = null;
            TransferCardToNewCardList(card, foundation.CardsOnFoundation, foundation.FoundationTransform, true);
            Vector3 target = foundation.FoundationTransform.position - new Vector3(0, 0, cardGameLayout.offsetOnZ * i);
            yield return card.MoveCardCoroutine(target, cardMoveTime * 0.3f);
        }
        UpdateAvailableCards();
        isCardMoving = false;
    }

    public override bool CheckCardCanMove(List<CardBehaviour> cards, ref List<CardBehaviour> movable)
    {
        UpdateAvailableCards();
        foreach (CardBehaviour card in cards)
        {
            CardBehaviour target;
            int emptySlot;
            if (card.numberOfBlockerCards == 0 && card.myCardList == CardsOnTable && IsRunToBottom(card) && FindPlace(card, out target, out emptySlot))
            {
                movable.Add(card);
            }
        }
        return movable.Count > 0 || CardsOnDeck.Count > 0;
    }

    void KeepColumnsOnScreen()
    {
        foreach (CardBehaviour last in AvailableCards)
        {
            CheckIfSlotOffScreen(last.CardSlot);
        }
    }

    /// <summary>
    /// Squeezes the column of slot so that its last card stays above the bottom of the screen.
    /// </summary>
    public void CheckIfSlotOffScreen(int slot)
    {
        if (slot < Constants.NUM_CARD_COLUMNS)
        {
            return;
        }
        float bottom = Camera.main.ViewportToWorldPoint(Vector3.zero).y + cardGameLayout.VerticalSpace;
        Vector3 top = GetSlotPosition(slot % Constants.NUM_CARD_COLUMNS);
        int rows = slot / Constants.NUM_CARD_COLUMNS;
        float step = GetSlotPosition(slot).y < bottom ? (top.y - bottom) / rows : cardGameLayout.VerticalSpace;
        CardBehaviour card = CardsOnTable.Find(c => c.CardSlot == slot % Constants.NUM_CARD_COLUMNS);
        for (; card != null; card = card.childCard)
        {
            Vector3 place = GetSlotPosition(card.CardSlot);
            card.transform.position = new Vector3(place.x, top.y - step * (card.CardSlot / Constants.NUM_CARD_COLUMNS), place.z);
        }
    }

    #endregion

    #region HINT AND SOLVER

    /// <summary>
    /// StrippedCardBehaviour copies of the table, linked as the cards are.
    /// </summary>
    public List<StrippedCardBehaviour> StripTable()
    {
        Dictionary<CardBehaviour, StrippedCardBehaviour> copies = CardsOnTable.ToDictionary(c => c, c => new StrippedCardBehaviour(c));
        foreach (KeyValuePair<CardBehaviour, StrippedCardBehaviour> pair in copies)
        {
            if (pair.Key.parentCard != null)
            {
                pair.Value.ParentCard = copies[pair.Key.parentCard];
            }
        }
        return copies.Values.ToList();
    }

    static List<StrippedCardBehaviour> ColumnBottoms(List<StrippedCardBehaviour> table)
    {
        return Enumerable.Range(0, Constants.NUM_CARD_COLUMNS).Select(col => table.Where(c => c.CardSlot % Constants.NUM_CARD_COLUMNS == col).OrderBy(c => c.CardSlot).LastOrDefault()).ToList();
    }

    /// <summary>
    /// The first run that can move, column by column, and the slot that a tap would move it to:
    /// a card one higher of the same suit, else of any suit, else the first empty column. A run
    /// that already lies on a card one higher only moves to a card of its own suit. Then, column
    /// by column, the first lower card of a run that a tap puts on a card of its own suit, where
    /// the run there, with the cards it brings, is longer than the whole run it leaves.
    /// </summary>
    public bool FindHint(out int fromSlot, out int toSlot)
    {
        List<StrippedCardBehaviour> bottoms = ColumnBottoms(StripTable());
        int firstEmpty = bottoms.IndexOf(null);
        foreach (StrippedCardBehaviour bottom in bottoms.Where(b => b != null))
        {
            StrippedCardBehaviour head = RunHead(bottom);
            if (head.isFacedDown)
            {
                continue;
            }
            bool onPlace = head.ParentCard != null && !head.ParentCard.isFacedDown && IsCorrectOrder(head.ParentCard.card, head.card);
            List<StrippedCardBehaviour> others = OtherBottoms(bottoms, head);
            int best = BestTarget(head.card, others.ConvertAll(b => b.card));
            fromSlot = head.CardSlot;
            if (best >= 0 && (!onPlace || IsSameSuit(others[best].card, head.card)))
            {
                toSlot = others[best].CardSlot;
                return true;
            }
            if (best < 0 && !onPlace && head.ParentCard != null && firstEmpty >= 0)
            {
                toSlot = firstEmpty;
                return true;
            }
        }
        foreach (StrippedCardBehaviour bottom in bottoms.Where(b => b != null))
        {
            StrippedCardBehaviour head = RunHead(bottom);
            List<StrippedCardBehaviour> others = OtherBottoms(bottoms, head);
            for (StrippedCardBehaviour card = head.ChildCard; card != null; card = card.ChildCard)
            {
                int best = BestTarget(card.card, others.ConvertAll(b => b.card));
                // The run there, with the cards it brings, outgrows the whole run it leaves when
                // it is longer than the part of that run that stays.
                if (best >= 0 && IsSameSuit(others[best].card, card.card) && RunLength(others[best]) > (card.CardSlot - head.CardSlot) / Constants.NUM_CARD_COLUMNS)
                {
                    fromSlot = card.CardSlot;
                    toSlot = others[best].CardSlot;
                    return true;
                }
            }
        }
        fromSlot = -1;
        toSlot = -1;
        return false;
    }

    /// <summary>
    /// The highest face-up card of the run that ends with bottom.
    /// </summary>
    static StrippedCardBehaviour RunHead(StrippedCardBehaviour bottom)
    {
        StrippedCardBehaviour head = bottom.GetTopValidCard();
        while (head.isFacedDown && head != bottom)
        {
            head = head.ChildCard;
        }
        return head;
    }

    static int RunLength(StrippedCardBehaviour bottom)
    {
        return (bottom.CardSlot - RunHead(bottom).CardSlot) / Constants.NUM_CARD_COLUMNS + 1;
    }

    static List<StrippedCardBehaviour> OtherBottoms(List<StrippedCardBehaviour> bottoms, StrippedCardBehaviour card)
    {
        return bottoms.Where(b => b != null && b.CardSlot % Constants.NUM_CARD_COLUMNS != card.CardSlot % Constants.NUM_CARD_COLUMNS).ToList();
    }

    bool isAutoCompleting;

    /// <summary>
    /// With the stock empty and every card face up, shows the auto-complete button when the solver
    /// finds moves that complete every run.
    /// </summary>
    void CheckAutoComplete()
    {
        if (autoCompleteController == null || isAutoCompleting || CardsOnDeck.Count > 0 || CardsOnTable.Count == 0 || CardsOnTable.Any(c => c.numberOfBlockerCards > 0))
        {
            return;
        }
        autoCompleteMoves = SolveTable();
        if (autoCompleteMoves == null)
        {
            return;
        }
        autoCompleteController.AutoCompleteButton.onClick.RemoveListener(PlayAutoComplete);
        autoCompleteController.AutoCompleteButton.onClick.AddListener(PlayAutoComplete);
        autoCompleteController.TriggerAutoCompleteButtonAnimation();
    }

    /// <summary>
    /// Plays the solver's moves one by one, as taps would.
    /// </summary>
    public void PlayAutoComplete()
    {
        if (autoCompleteMoves == null || isCardMoving || !isFinishDealCard)
        {
            return;
        }
        StartCoroutine(AutoCompleteSequence(autoCompleteMoves));
        autoCompleteMoves = null;
    }

    IEnumerator AutoCompleteSequence(List<SolverMove> moves)
    {
        isAutoCompleting = true;
        foreach (SolverMove move in moves)
        {
            CardBehaviour card = CardsOnTable.Find(c => c.CardSlot == move.fromSlot);
            CardBehaviour target = AvailableCards.Find(c => c.CardSlot % Constants.NUM_CARD_COLUMNS == move.toColumn);
            yield return MoveRunSequence(card, target, target == null ? move.toColumn : -1);
        }
        isAutoCompleting = false;
    }

    List<SolverMove> SolveTable()
    {
        List<SolverMove> path = new List<SolverMove>();
        int budget = 20000;
        return Solve(StripTable(), path, new HashSet<string>(), ref budget) ? path : null;
    }

    /// <summary>
    /// Depth-first search over the moves of the stripped table, same-suit places first; full runs
    /// leave the table as they would go to a foundation. Every change is taken back on the way out.
    /// </summary>
    static bool Solve(List<StrippedCardBehaviour> table, List<SolverMove> path, HashSet<string> seen, ref int budget)
    {
        List<StrippedCardBehaviour[]> removedRuns = RemoveCompletedRuns(table);
        if (table.Count == 0)
        {
            return true;
        }
        List<StrippedCardBehaviour> bottoms = ColumnBottoms(table);
        string key = string.Join("|", bottoms.Select((b, col) => string.Join(",", table.Where(c => c.CardSlot % Constants.NUM_CARD_COLUMNS == col).OrderBy(c => c.CardSlot).Select(c => c.card.ToString()))));
        if (--budget >= 0 && seen.Add(key))
        {
            foreach (SolverMove move in CandidateMoves(table, bottoms))
            {
                StrippedCardBehaviour card = table.Find(c => c.CardSlot == move.fromSlot);
                StrippedCardBehaviour oldParent = card.ParentCard;
                PlaceStripped(card, bottoms[move.toColumn], move.toColumn);
                path.Add(move);
                if (Solve(table, path, seen, ref budget))
                {
                    return true;
                }
                path.RemoveAt(path.Count - 1);
                PlaceStripped(card, oldParent, move.fromSlot);
            }
        }
        for (int i = removedRuns.Count - 1; i >= 0; i--)
        {
            StrippedCardBehaviour[] run = removedRuns[i];
            table.AddRange(run.Skip(1));
            if (run[0] != null)
            {
                run[1].MoveCardTo(run[0]);
            }
        }
        return false;
    }

    static void PlaceStripped(StrippedCardBehaviour card, StrippedCardBehaviour target, int slot)
    {
        if (target != null)
        {
            card.MoveCardTo(target);
            return;
        }
        card.ParentCard = null;
        card.CardSlot = slot;
    }

    /// <summary>
    /// Takes full King-to-Ace runs off the table; each entry is the king's old parent, then the run.
    /// </summary>
    static List<StrippedCardBehaviour[]> RemoveCompletedRuns(List<StrippedCardBehaviour> table)
    {
        List<StrippedCardBehaviour[]> removed = new List<StrippedCardBehaviour[]>();
        foreach (StrippedCardBehaviour bottom in ColumnBottoms(table))
        {
            StrippedCardBehaviour king = bottom == null ? null : bottom.GetTopValidCard();
            if (king == null || bottom.card.GetCardIntValue() != 1 || king.card.GetCardIntValue() != 13)
            {
                continue;
            }
            List<StrippedCardBehaviour> run = new List<StrippedCardBehaviour> { king.ParentCard, king };
            king.GetAllBelowValidCards(ref run);
            king.ParentCard = null;
            table.RemoveAll(c => c != run[0] && run.Contains(c));
            removed.Add(run.ToArray());
        }
        return removed;
    }

    /// <summary>
    /// Every run at the end of a column that can go somewhere: same-suit places first, then other
    /// suits, then the first empty column.
    /// </summary>
    static IEnumerable<SolverMove> CandidateMoves(List<StrippedCardBehaviour> table, List<StrippedCardBehaviour> bottoms)
    {
        List<KeyValuePair<int, SolverMove>> moves = new List<KeyValuePair<int, SolverMove>>();
        int firstEmpty = bottoms.IndexOf(null);
        foreach (StrippedCardBehaviour bottom in bottoms.Where(b => b != null))
        {
            for (StrippedCardBehaviour head = bottom; ; head = head.ParentCard)
            {
                int column = head.CardSlot % Constants.NUM_CARD_COLUMNS;
                for (int col = 0; col < bottoms.Count; col++)
                {
                    if (col != column && bottoms[col] != null && IsCorrectOrder(bottoms[col].card, head.card))
                    {
                        int rank = IsSameSuit(bottoms[col].card, head.card) ? 0 : 1;
                        moves.Add(new KeyValuePair<int, SolverMove>(rank, new SolverMove { fromSlot = head.CardSlot, toColumn = col }));
                    }
                }
                if (head.ParentCard != null && firstEmpty >= 0)
                {
                    moves.Add(new KeyValuePair<int, SolverMove>(2, new SolverMove { fromSlot = head.CardSlot, toColumn = firstEmpty }));
                }
                if (head.ParentCard == null || head.ParentCard.isFacedDown || head.ParentCard.GetBottomValidCard() != bottom)
                {
                    break;
                }
            }
        }
        return moves.OrderBy(m => m.Key).Select(m => m.Value).ToList();
    }

    #endregion
}
