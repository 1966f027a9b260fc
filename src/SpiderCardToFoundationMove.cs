/*
 * Undo record for a completed run that was moved automatically from the table to a foundation. It
 * remembers the king's table slot, the first card the king was blocking, and the move that
 * triggered it, either a table move or a stock draw. Undo re-blocks that card, rebuilds the run on
 * the table from the highest-indexed non-empty foundation, and then undoes the triggering move.
 * ToCardMoveData saves this data, and LoadAutoMoveToFoundation rebuilds it against the live cards
 * by matching card value together with slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;
using UnityEngine;

[System.Serializable]
public class SpiderCardToFoundationMove : CardMove
{
    public SpiderSolitaireLogic gamelogic;
    /// <summary>
    /// At most one of this and DrawMove is saved by ToCardMoveData; previousValidCardMove wins when
    /// both are set.
    /// </summary>
    public ValidSpiderSolitaireCardMove previousValidCardMove = null;
    public SpiderDrawnCardMove DrawMove;

    /// <summary>
    /// Slots are numbered row by row: values below NUM_CARD_COLUMNS are the top row, and each step
    /// of NUM_CARD_COLUMNS is one card further down the same column.
    /// </summary>
    public int TopMostSlot;
    public CardBehaviour UnblockCard;
    public CardBehaviour KingCard;


    /// <summary>
    /// Used only by the loader, which fills the fields from save data instead of from a live king.
    /// </summary>
    SpiderCardToFoundationMove() { }

    public SpiderCardToFoundationMove(SpiderSolitaireLogic m_gamelogic, CardBehaviour king, ValidSpiderSolitaireCardMove previousMove = null, SpiderDrawnCardMove drawMove = null)
    {
        gamelogic = m_gamelogic;
        KingCard = king;
        TopMostSlot = king.CardSlot;

        if(previousMove != null) {
            previousValidCardMove = previousMove;
        }
        if(drawMove!= null) {
            DrawMove = drawMove;
        }

        // Only the first entry of the king's BlockedCards is kept; with none, no card is
        // re-blocked on undo.
        if(KingCard.BlockedCards != null && KingCard.BlockedCards.Count > 0) {
            UnblockCard = KingCard.BlockedCards[0];
        }
        else {
            UnblockCard = null;
        }
    }

    public override IEnumerator UndoMove()
    {
        if (gamelogic != null)
        {
            if (UnblockCard != null) {
                // Runs before the run returns to the table, passing the recorded card back to
                // BlockCard together with the king.
                gamelogic.BlockCard(KingCard, UnblockCard); 
            }
                
            yield return UndoStackToFoundation();

            // The triggering move is undone after the run is back on the table, reversing the
            // order in which they happened.
            if(previousValidCardMove != null) {
                yield return previousValidCardMove.UndoMove(); 
            }
            if(DrawMove != null) {
                yield return DrawMove.UndoMove();
            }
        }
    }


    public IEnumerator UndoStackToFoundation() {
        List<CardBehaviour> cardsOnFoundation = new List<CardBehaviour>();

        // Searches from the last foundation down and stops at the first non-empty one, so the most
        // recently filled foundation is undone.
        for (int j = (gamelogic.Foundations.Count - 1); j >= 0; j--) {

            if (gamelogic.Foundations[j].CardsOnFoundation.Count == 0) {
                continue;
            }

            foreach (CardBehaviour card in gamelogic.Foundations[j].CardsOnFoundation) {
                cardsOnFoundation.Add(card);
            }

            break;
        }

        if (cardsOnFoundation.Count == 0)
        {
            Debug.LogError("Couldn't find foundation. Something wrong");
            yield break;
        }

        // The foundation's last card is the one placed first, at the recorded slot; the rest hang
        // below it.
        CardBehaviour king = cardsOnFoundation.Last();
        // A top-row slot means the king started a column. Otherwise it sat under the card one row
        // up, in slot TopMostSlot - NUM_CARD_COLUMNS.
        if (TopMostSlot >= 0 && TopMostSlot < Constants.NUM_CARD_COLUMNS)
        {
            yield return gamelogic.MoveToSlot(king, TopMostSlot, true);
        }
        else {
            int aboveSlot = TopMostSlot - Constants.NUM_CARD_COLUMNS;
            CardBehaviour aboveCard = gamelogic.CardsOnTable.Find(cardToFind => cardToFind.CardSlot == aboveSlot);
            yield return gamelogic.MoveToCard(king, aboveCard, true);
        }

        // The king stops being available because the remaining cards are about to be stacked on
        // it.
        gamelogic.AvailableCards.Remove(king);

        //remove king from the stack first

        yield return MoveStacksBackToTable(cardsOnFoundation);


        // Each card's transform is nested under child 0 of the card placed before it, so the run
        // moves as one hierarchy.
        for (int i = (cardsOnFoundation.Count - 2); i >= 0; i--) {
            CardBehaviour card = cardsOnFoundation[i];
            CardBehaviour previousCard = cardsOnFoundation[i + 1];

            card.transform.SetParent(previousCard.transform.GetChild(0));
        }

        // Index 0 ends lowest in the column and is the only card of the run left available.
        // Example: with 13 cards, index 0 lands at TopMostSlot + 12 * NUM_CARD_COLUMNS.
        gamelogic.AvailableCards.Add(cardsOnFoundation.First());
    }

    IEnumerator MoveStacksBackToTable(List<CardBehaviour> stacks) {
        // The value passed to each card's move starts at 0.1 and drops by 0.01 per card: 0.1, 0.09
        // and so on down to 0.02, which the ninth and every later card keep.
        float speed = 0.1f;
        float decreaseSpeed = 0.01f;
        float minimumSpeed = 0.02f;

        for (int i = (stacks.Count - 2); i >= 0; i--) {
            CardBehaviour card = stacks[i];
            CardBehaviour previousCard = stacks[i + 1];

            // Parent and child links are set before the slot, so each card hangs under the card
            // placed just before it.
            card.parentCard = previousCard;
            previousCard.childCard = card;


            gamelogic.TransferCardToNewCardList(card, gamelogic.CardsOnTable, gamelogic.cardGameLayout.CardHolder, true);

            // Each card sits one row below the previous card in the same column.
            card.CardSlot = previousCard.CardSlot + Constants.NUM_CARD_COLUMNS;
            Debug.Log(string.Format("{0} card has slot# {1}", card.name, card.CardSlot));

            Vector3 moveToPos = gamelogic.GetSlotPosition(card.CardSlot);
            yield return card.MoveCardCoroutine(moveToPos, speed, null, false, null, 0, 0, true);

            speed -= decreaseSpeed;
            if (speed < minimumSpeed) {
                speed = minimumSpeed;
            }
        }

    }

    public override CardMoveData ToCardMoveData() {
        CardMoveData data = new CardMoveData();

        data.MoveType = MoveType.AutoMoveToFoundation;

        data.spiderFoundationMove = new SpiderFoundationMoveData();
        data.spiderFoundationMove.KingCard = CardJson.ToCardData(KingCard);

        if (previousValidCardMove != null) {
            data.spiderFoundationMove.previousMove = previousValidCardMove.ToCardMoveData();
        } else if(DrawMove != null) {
            data.spiderFoundationMove.previousMove = DrawMove.ToCardMoveData();
        }

        data.spiderFoundationMove.TopMostSlot = TopMostSlot;

        if (UnblockCard != null) {
            data.spiderFoundationMove.UnblockCard = CardJson.ToCardData(UnblockCard);
        }

        return data;
    }

   
    public static SpiderCardToFoundationMove LoadAutoMoveToFoundation(CardGamelogic logic, CardMoveData move)
    {
        SpiderCardToFoundationMove outMove = new SpiderCardToFoundationMove();
        SpiderSolitaireLogic spiderLogic = logic as SpiderSolitaireLogic;
        outMove.gamelogic = spiderLogic;
        outMove.TopMostSlot = move.spiderFoundationMove.TopMostSlot;

        Card kingCard = Card.GetCardFromJSON(move.spiderFoundationMove.KingCard);
        Card unblockCard = null;
        // A saved Number of 0 is read as no unblock card having been recorded.
        if (move.spiderFoundationMove.UnblockCard.Number != 0) {
            unblockCard = Card.GetCardFromJSON(move.spiderFoundationMove.UnblockCard);
        }
        

        // Scans every foundation. A later match with the same value and slot overwrites an earlier
        // one.
        for (int i = 0; i < spiderLogic.Foundations.Count; i++) {
            foreach (CardBehaviour card in spiderLogic.Foundations[i].CardsOnFoundation)
            {
                Card c = card.GetCard();
                // Cards on a foundation keep their last table slot, which tells copies of a card apart.
                if (kingCard.Equals(c) && card.CardSlot == move.spiderFoundationMove.KingCard.Slot)
                {
                    outMove.KingCard = card;
                }else if(unblockCard != null && unblockCard.Equals(c) && card.CardSlot == move.spiderFoundationMove.UnblockCard.Slot) {
                    Debug.Log("===Find unblock card: " + card.name);
                    outMove.UnblockCard = card;
                }

            }
        }

        // If the unblock card is not on a foundation, it is looked for among the table cards with
        // the same value and slot test.
        if (outMove.UnblockCard == null && unblockCard != null) {
            foreach (CardBehaviour card in spiderLogic.CardsOnTable)
            {
                Card c = card.GetCard();
                if (unblockCard.Equals(c) && card.CardSlot == move.spiderFoundationMove.UnblockCard.Slot)
                {
                    Debug.Log("===Find unblock card: " + card.name);
                    outMove.UnblockCard = card;
                }
            }

        }

        // A table move is rebuilt from its own saved data. A draw carries no data, so a fresh draw
        // record is created.
        if (move.spiderFoundationMove.previousMove.MoveType == MoveType.ValidGameMove) {
            outMove.previousValidCardMove = ValidSpiderSolitaireCardMove.LoadMoveFromSaveData(spiderLogic, move.spiderFoundationMove.previousMove);
        }
        else if(move.spiderFoundationMove.previousMove.MoveType == MoveType.DrawCard) {
            outMove.DrawMove = new SpiderDrawnCardMove(spiderLogic);
        }



        return outMove;
    }

}
