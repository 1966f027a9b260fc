using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardGameFramework
{
    /// <summary>
    /// The table of a card game: its card lists, the deal, and the events and counters that the
    /// other scripts listen to.
    /// </summary>
    public abstract class CardGamelogic : MonoBehaviour
    {
        public const int UNDO_COUNT = 5;

        public static Action<CardGamelogic> FinishDealCardsEvent;
        public static Action<CardGamelogic, CardBehaviour> ValidMoveEvent;
        public static Action<CardGamelogic, CardBehaviour> DrawCardEvent;
        public static Action<CardGamelogic> RestartGameEvent;
        public static Action<CardGamelogic> CardMovedToPileEvent;
        public static Action<CardGamelogic> InValidMoveEvent;
        public static Action OnTutorialFinishEvent;
        public static Action<int> IncreasementUndoCounterEvent;

        public static bool UnLimitUndo;
        public static int CardsPerDraw = 1;

        static int undoCount = UNDO_COUNT;

        /// <summary>
        /// Undos left; it does not go down while undo is unlimited.
        /// </summary>
        public static int UndoCount
        {
            get { return undoCount; }
            set
            {
                if (UnLimitUndo && value < undoCount)
                {
                    return;
                }
                undoCount = value;
                if (IncreasementUndoCounterEvent != null)
                {
                    IncreasementUndoCounterEvent(undoCount);
                }
            }
        }

        public static bool TutorialFinish
        {
            get { return PlayerPrefs.GetInt("TutorialFinish", 0) == 1; }
            set { PlayerPrefs.SetInt("TutorialFinish", value ? 1 : 0); }
        }

        public CardGameLayout cardGameLayout;
        public GameObject CardPrefab;
        public float cardMoveTime = 0.15f;

        public List<CardBehaviour> CardsOnTable = new List<CardBehaviour>();
        public List<CardBehaviour> CardsOnDeck = new List<CardBehaviour>();
        public List<CardBehaviour> DrawnCards = new List<CardBehaviour>();

        public bool isFinishDealCard;
        public bool isCardMoving;
        public bool isRefreshingDeck;
        public int refreshDeck;

        public CardGameLayout GetGameLayout()
        {
            return cardGameLayout;
        }

        public Vector3 GetSlotPosition(int slot)
        {
            return cardGameLayout.CardSlots[slot];
        }

        public abstract void DealCards();

        /// <summary>
        /// A tap on a card of this table.
        /// </summary>
        public abstract void OnCardTapped(CardBehaviour card);

        /// <summary>
        /// Fills movable with the cards that have a valid place and says whether there is a move.
        /// </summary>
        public abstract bool CheckCardCanMove(List<CardBehaviour> cards, ref List<CardBehaviour> movable);

        /// <summary>
        /// Moves the card from its list to another and hangs it under a new transform.
        /// </summary>
        public void TransferCardToNewCardList(CardBehaviour card, List<CardBehaviour> newList, Transform newParent, bool worldPositionStays)
        {
            if (card.myCardList != null)
            {
                card.myCardList.Remove(card);
            }
            newList.Add(card);
            card.myCardList = newList;
            card.transform.SetParent(newParent, worldPositionStays);
        }

        /// <summary>
        /// A new card object of this table, made from the card prefab under holder.
        /// </summary>
        protected CardBehaviour CreateCard(Card card, Transform holder)
        {
            CardBehaviour cb = Instantiate(CardPrefab, holder).GetComponent<CardBehaviour>();
            cb.Init(card, this);
            return cb;
        }

        Vector3 DrawnCardPosition(int index)
        {
            Vector3 start = cardGameLayout.DeckHolder.position + new Vector3(cardGameLayout.GetHorizontalSpaceBetweenEachCard(), 0, 0);
            return start + new Vector3(cardGameLayout.GetHorizontalSpaceBetweenEachCard() * 0.3f * index, 0, -0.01f * index);
        }

        /// <summary>
        /// Cards taken back from the drawn pile go to the deck holder, face down, one after another.
        /// </summary>
        public IEnumerator ReverseDrawMultipleCardsAnimation(List<CardBehaviour> cards)
        {
            foreach (CardBehaviour card in cards)
            {
                yield return card.ReverseDrawnCardAnimation(cardGameLayout.DeckHolder, CardsOnDeck.IndexOf(card));
            }
        }

        /// <summary>
        /// Lays the last CardsPerDraw drawn cards out fanned, the others stacked under them.
        /// </summary>
        public IEnumerator StackDrawnCards(float duration, bool onlyInteractableOnTop)
        {
            int fanFrom = Mathf.Max(0, DrawnCards.Count - CardsPerDraw);
            for (int i = 0; i < DrawnCards.Count; i++)
            {
                CardBehaviour card = DrawnCards[i];
                card.Interactable = !onlyInteractableOnTop || i == DrawnCards.Count - 1;
                yield return card.MoveCardCoroutine(DrawnCardPosition(Mathf.Max(0, i - fanFrom)), duration, cardGameLayout.DeckHolder);
            }
        }

        /// <summary>
        /// Undoes a refresh of the deck: the deck's cards go back to the drawn pile, the last one on top.
        /// </summary>
        public IEnumerator ReverseMoveCardsToDeckAnimation()
        {
            isRefreshingDeck = true;
            while (CardsOnDeck.Count > 0)
            {
                CardBehaviour card = CardsOnDeck[CardsOnDeck.Count - 1];
                TransferCardToNewCardList(card, DrawnCards, cardGameLayout.DeckHolder, true);
                card.Interactable = false;
                card.isDealt = true;
                yield return card.MoveCardCoroutine(DrawnCardPosition(0), cardMoveTime * 0.2f, cardGameLayout.DeckHolder);
            }
            if (DrawnCards.Count > 0)
            {
                DrawnCards[DrawnCards.Count - 1].Interactable = true;
            }
            isRefreshingDeck = false;
        }

        public IEnumerator ReverseRefreshDeckWhenDrawMultipleCards()
        {
            yield return ReverseMoveCardsToDeckAnimation();
            isRefreshingDeck = true;
            yield return StackDrawnCards(cardMoveTime * 0.2f, true);
            isRefreshingDeck = false;
        }
    }
}
