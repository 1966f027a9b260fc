using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardGameFramework
{
    /// <summary>
    /// One card on the table. Its object has one child, which the next card of its column hangs on.
    /// A tap on it is how the player moves it.
    /// </summary>
    public class CardBehaviour : MonoBehaviour
    {
        Card card;

        public int CardSlot = -1;
        public List<CardBehaviour> myCardList;
        public bool Interactable;
        public CardGamelogic gameLogic;
        public CardBehaviour parentCard;
        public CardBehaviour childCard;

        /// <summary>
        /// The face-down cards that this card covers.
        /// </summary>
        public List<CardBehaviour> BlockedCards = new List<CardBehaviour>();

        /// <summary>
        /// How many cards cover this one; more than 0 means it is face down.
        /// </summary>
        public int numberOfBlockerCards;

        public bool isDealt;
        public bool isDimmed;

        public void Init(Card newCard, CardGamelogic logic)
        {
            card = newCard;
            gameLogic = logic;
            name = newCard.ToString();
        }

        public Card GetCard()
        {
            return card;
        }

        void OnMouseDown()
        {
            gameLogic.OnCardTapped(this);
        }

        /// <summary>
        /// Moves the card (and the cards hanging on it) to a world position over duration seconds
        /// after delay; on arrival it hangs under parentOnArrival, turns face up when reveal is set,
        /// counts as dealt or not, and calls onArrival.
        /// </summary>
        public IEnumerator MoveCardCoroutine(Vector3 targetPosition, float duration, Transform parentOnArrival = null, bool reveal = false, Action onArrival = null, float delay = 0, float zOffset = 0, bool dealt = true)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            targetPosition += new Vector3(0, 0, zOffset);
            Vector3 start = transform.position;
            float elapsed = 0;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                transform.position = Vector3.Lerp(start, targetPosition, elapsed / duration);
                yield return null;
            }
            transform.position = targetPosition;

            if (parentOnArrival != null)
            {
                transform.SetParent(parentOnArrival);
            }
            if (reveal)
            {
                numberOfBlockerCards = 0;
            }
            isDealt = dealt;
            if (onArrival != null)
            {
                onArrival();
            }
        }

        /// <summary>
        /// Sends a drawn card back face down onto the deck holder, at its place in the deck.
        /// </summary>
        public IEnumerator ReverseDrawnCardAnimation(Transform deckHolder, int indexInDeck)
        {
            Interactable = false;
            Vector3 target = deckHolder.position - new Vector3(0, 0, 0.01f * indexInDeck);
            yield return MoveCardCoroutine(target, gameLogic.cardMoveTime, deckHolder, false, null, 0, 0, false);
        }

        /// <summary>
        /// Goes back through the places that a move took the card to, newest first, and ends on the
        /// table at the first one.
        /// </summary>
        public void Undo(List<ValidMoveInfo> moves)
        {
            for (int i = moves.Count - 1; i >= 0; i--)
            {
                CardSlot = moves[i].cardSlot;
                transform.position = gameLogic.GetSlotPosition(CardSlot) + moves[i].OffsetFromCardSlot;
            }
            gameLogic.TransferCardToNewCardList(this, gameLogic.CardsOnTable, gameLogic.cardGameLayout.CardHolder, true);
            Interactable = numberOfBlockerCards == 0;
        }

        /// <summary>
        /// Takes the dimming off.
        /// </summary>
        public void SetCardActive(bool animate)
        {
            isDimmed = false;
        }

        /// <summary>
        /// Dims the card, as the tutorial does with the cards that its step does not use.
        /// </summary>
        public void SetCardInActive(bool animate)
        {
            isDimmed = true;
        }
    }
}
