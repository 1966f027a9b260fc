/*
 * Records one Spider Solitaire card move so it can be reversed and saved. It keeps the moved card,
 * the card it was attached to or else its former slot, and an optional blocked card. UndoMove
 * calls BlockCard if a blocked card is set, then animates the card back through the game logic.
 * ToCardMoveData turns the references into card data. LoadMoveFromSaveData rebuilds the references
 * by finding matching cards on the foundations and the table.
 */
using CardGameFramework;
using System.Collections;
using UnityEngine;

public class ValidSpiderSolitaireCardMove : CardMove
{
    public CardBehaviour movedCard;
    public CardBehaviour previousParentCard;
    /// <summary>
    /// UndoMove uses this only when previousParentCard is null, but it is saved either way.
    /// </summary>
    public int previousSlot;
    public CardBehaviour blockedCard;

    /// <summary>
    /// Leaves every field at its default; LoadMoveFromSaveData fills them in afterwards.
    /// </summary>
    public ValidSpiderSolitaireCardMove() { }

    public ValidSpiderSolitaireCardMove(CardBehaviour cardToMove, CardBehaviour currentParentCard, int currentSlotInLayout, CardBehaviour currentBlockedCard = null)
    {
        movedCard = cardToMove;
        previousParentCard = currentParentCard;
        previousSlot = currentSlotInLayout;
        blockedCard = currentBlockedCard;
    }

    public override IEnumerator UndoMove()
    {
        // The cast assumes the moved card belongs to a SpiderSolitaireLogic game.
        SpiderSolitaireLogic gameLogic = (SpiderSolitaireLogic)movedCard.gameLogic;

        // A negative slot, or one past the layout's slot count, aborts with an error log and moves
        // nothing.
        if (previousSlot < 0 || previousSlot > gameLogic.cardGameLayout.CardSlots.Count)
        {
            Debug.LogError("Something wrong. Invalid slot");
            yield break;
        }

        // BlockCard is called before the card is moved back, not after the animation.
        if (blockedCard != null)
        {
            gameLogic.BlockCard(this.movedCard, blockedCard);
        }

        if (previousParentCard != null)
        {
            //this card should be attached to a card
            Utilities.DebugLog("Previously has parent card");
            // Because this coroutine is yielded on, the undo finishes only when the card has
            // reached its target.
            yield return gameLogic.StartCoroutine(gameLogic.MoveToCard(movedCard, previousParentCard, true));
        }
        else
        {
            Utilities.DebugLog("Previously doesn't have parent card");

            //this card has not attach to any card or slot yet (deal new card)
            //this card should be its own slot
            yield return gameLogic.StartCoroutine(gameLogic.MoveToSlot(movedCard, previousSlot, true));
        }
    }

    public override CardMoveData ToCardMoveData()
    {
        CardMoveData json = new CardMoveData();
        json.MoveType = MoveType.ValidGameMove;
        json.classicValidMove = new ClassicSolitaireMoveData();

        // A null moved card is only logged, and no moved-card data is written.
        if (movedCard != null)
        {
            json.classicValidMove.movedCard = CardJson.ToCardData(movedCard);
        }
        else
        {
            Utilities.DebugLogError("Something wrong. An undo move should have a movedCard");
        }

        // Blocked and parent cards are written only when present, but previousSlot is always
        // written.
        if (blockedCard != null)
        {
            json.classicValidMove.blockedCard = CardJson.ToCardData(blockedCard);
        }

        if (previousParentCard != null)
        {
            json.classicValidMove.previousParentCard = CardJson.ToCardData(previousParentCard);
            Utilities.DebugLog("Previous card: " + json.classicValidMove.previousParentCard.Suit);
        }

        json.classicValidMove.previousSlot = previousSlot;

        return json;
    }

    public static ValidSpiderSolitaireCardMove LoadMoveFromSaveData(SpiderSolitaireLogic logic, CardMoveData move)
    {
        ValidSpiderSolitaireCardMove uncompressedMove = new ValidSpiderSolitaireCardMove();

        // All three cards are rebuilt from the saved data before the search; any field that finds
        // no match stays null.
        Card movedCard = Card.GetCardFromJSON(move.classicValidMove.movedCard);
        Card previousParentCard = Card.GetCardFromJSON(move.classicValidMove.previousParentCard);
        Card blockedCard = Card.GetCardFromJSON(move.classicValidMove.blockedCard);

        uncompressedMove.previousSlot = move.classicValidMove.previousSlot;

        // Foundations are searched first and the table second, so a match on the table replaces a
        // foundation match for the same field.
        for (int i = 0; i < logic.Foundations.Count; i++)
        {
            foreach (CardBehaviour cardBeh in logic.Foundations[i].CardsOnFoundation)
            {
                Card cardOnFoundation = cardBeh.GetCard();

                // The moved card is not its own previous parent; the blocked card most often is that
                // parent, so it is matched on its own. A deck holds copies of each card, so a card
                // must be at its saved slot too.
                if (movedCard.Equals(cardOnFoundation) && cardBeh.CardSlot == move.classicValidMove.movedCard.Slot)
                {
                    uncompressedMove.movedCard = cardBeh;
                } else if (previousParentCard.Equals(cardOnFoundation) && cardBeh.CardSlot == move.classicValidMove.previousParentCard.Slot)
                {
                    uncompressedMove.previousParentCard = cardBeh;
                }
                // This check is separate from the two branches above, so one card can fill
                // blockedCard as well as another field.
                if (blockedCard.Equals(cardOnFoundation) && cardBeh.CardSlot == move.classicValidMove.blockedCard.Slot)
                {
                    uncompressedMove.blockedCard = cardBeh;
                }
            }
        }

        foreach (CardBehaviour cardBeh in logic.CardsOnTable)
        {
            Card cardOnTable = cardBeh.GetCard();

            // For example, with a saved card at slot 12, only the equal card whose CardSlot is 12
            // is taken.
            if (movedCard.Equals(cardOnTable) && cardBeh.CardSlot == move.classicValidMove.movedCard.Slot)
            {
                uncompressedMove.movedCard = cardBeh;
            }
            else if (previousParentCard.Equals(cardOnTable) && cardBeh.CardSlot == move.classicValidMove.previousParentCard.Slot)
            {
                uncompressedMove.previousParentCard = cardBeh;
            }
            if (blockedCard.Equals(cardOnTable) && cardBeh.CardSlot == move.classicValidMove.blockedCard.Slot)
            {
                uncompressedMove.blockedCard = cardBeh;
            }
        }

        return uncompressedMove;
    }
}
