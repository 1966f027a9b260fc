/*
 * Undo record for drawing from the stock. It stores how many cards one draw took and the logic
 * that owns the deck. Undo picks a path from the static CardGamelogic.CardsPerDraw. With one card
 * per draw, the last drawn card goes back on top of the deck. Otherwise up to the stored count of
 * cards is taken off the end of DrawnCards, the reverse animation plays, the rest are restacked,
 * and the new last card becomes interactable. Only the count is saved by ToCardMoveData.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;
using UnityEngine;

[System.Serializable]
public class DrawnCardMove : CardMove
{
    /// <summary>
    /// Used only by the multi-card path; the single-card path always returns exactly one card.
    /// </summary>
    int numberOfCardDrawn;
    CardGamelogic gamelogic;

    public DrawnCardMove(int numberOfCardsToDraw, CardGamelogic logic)
    {
        numberOfCardDrawn = numberOfCardsToDraw;
        gamelogic = logic;
    }

    public override IEnumerator UndoMove() {
        if (gamelogic == null) {
            Utilities.DebugLogError("couldn't find game logic");
            yield break;
        }

        if (CardGamelogic.CardsPerDraw == 1) {
            yield return SingleCardDrawSequence(gamelogic);
        }
        else {
            yield return MultipleCardDrawSequence(gamelogic);
        }
    }

    IEnumerator MultipleCardDrawSequence(CardGamelogic gamelogic) {
        if (gamelogic.DrawnCards.Count == 0) {
            yield break;
        }

        // Walks DrawnCards from its end, so the most recently drawn cards go back first.
        int lastDrawCardIndex = gamelogic.DrawnCards.Count - 1;

        List<CardBehaviour> cardsToReverseAnimation = new List<CardBehaviour>();

        // Example: with DrawnCards [a,b,c,d,e] and a count of 3, e, d and c are removed in that
        // order. Each goes in at index 0 of CardsOnDeck, so the deck then starts c,d,e. The
        // animation list is [e,d,c].
        for (int i = 0; i < numberOfCardDrawn; i++) {


            // Stops early if fewer cards are on the drawn pile than the draw took.
            if (lastDrawCardIndex < 0) {
                break;
            }

            CardBehaviour card = gamelogic.DrawnCards[lastDrawCardIndex];

            gamelogic.DrawnCards.Remove(card);
            gamelogic.CardsOnDeck.Insert(0, card);
            // The card's list reference must follow it, because later moves read myCardList to
            // find which pile a card is in.
            card.myCardList = gamelogic.CardsOnDeck;

            cardsToReverseAnimation.Add(card);

            lastDrawCardIndex--;

        }


        yield return gamelogic.ReverseDrawMultipleCardsAnimation (cardsToReverseAnimation);

        // The remaining drawn cards are re-laid out before the interactable flag is set on the
        // last one.
        yield return gamelogic.StackDrawnCards(0.1f, true);


        //Set latest interactable card as interactable

        if (gamelogic.DrawnCards.Count > 0) {
            CardBehaviour interactableCard = gamelogic.DrawnCards.Last();

            if (interactableCard != null) {
                interactableCard.Interactable = true;
            }
        }
    }


    IEnumerator SingleCardDrawSequence(CardGamelogic gamelogic)
    {
        if (gamelogic.DrawnCards.Count == 0) {
            yield break;
        }

        CardBehaviour lastDrawnCard = gamelogic.DrawnCards.Last();

        //Set new interactable card
        lastDrawnCard.myCardList.Remove(lastDrawnCard);

        if (lastDrawnCard.myCardList.Count > 0) {
            CardBehaviour interactableCard = lastDrawnCard.myCardList.Last();

            if (interactableCard != null) {
                interactableCard.Interactable = true;
            }
        }

        lastDrawnCard.gameLogic.CardsOnDeck.Insert(0, lastDrawnCard);
        lastDrawnCard.myCardList = lastDrawnCard.gameLogic.CardsOnDeck;


        // Animates back to the deck holder, passing the deck's new count after the card was
        // inserted at index 0.
        yield return lastDrawnCard.ReverseDrawnCardAnimation(gamelogic.GetGameLayout().DeckHolder, gamelogic.CardsOnDeck.Count);
    }

    public override CardMoveData ToCardMoveData() {
        CardMoveData data = new CardMoveData();
        data.MoveType = MoveType.DrawCard;

        data.numberOfCardsDraw = numberOfCardDrawn;

        return data;
    }

}
