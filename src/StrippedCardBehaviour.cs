/*
 * Lightweight copy of a table card holding its value, its slot, a face-down flag and two-way
 * parent and child links. Moves can be tried on these copies without touching the scene. Setting
 * ParentCard keeps both ends of a link consistent, and setting CardSlot renumbers every card
 * below. The walkers follow the links up or down to find same-suit, correctly ordered runs.
 * MoveCardTo combines both setters to place a card under another.
 */
using System.Collections.Generic;
using CardGameFramework;
using UnityEngine;

//For the Hint and Solver to use
public class StrippedCardBehaviour{
    public Card card;

    public StrippedCardBehaviour ParentCard {
        get { return m_parentCard; }
        set {
            // Reassigning to a different parent first detaches this card from the old one, so a
            // parent never keeps a stale ChildCard. Assigning null just detaches.
            if (m_parentCard != value && m_parentCard != null) {
                m_parentCard.ChildCard = null;
            }

            m_parentCard = value;
            if (m_parentCard != null) {
                m_parentCard.ChildCard = this;
            }
        }
    }
    private StrippedCardBehaviour m_parentCard;

    public StrippedCardBehaviour ChildCard =null;


    public int CardSlot
    {
        get { return m_slot; }
        set
        {
            m_slot = value;
            if (ChildCard != null)
            {
                // Cascades recursively: changing a card's slot renumbers its whole chain below,
                // one row per card.
                ChildCard.CardSlot = m_slot + Constants.NUM_CARD_COLUMNS;
            }
        }
    }
    private int m_slot;


    public bool isFacedDown = false;


    public StrippedCardBehaviour(CardBehaviour c)
    {
        card = c.GetCard(); //make sure card have values before call this function
        // At construction no child is linked yet, so the cascade does not run here.
        CardSlot = c.CardSlot;
        // A card counts as face down while any card is still blocking it.
        isFacedDown = c.numberOfBlockerCards > 0;
    }

    public StrippedCardBehaviour GetTopValidCard() {
        if(ParentCard == null) {
            return this;
        }

        // Climbs while each parent and child pair passes IsSameSuit and IsCorrectOrder, returning
        // the highest card of the run that ends at this card.
        bool isSameSuit = SpiderSolitaireLogic.IsSameSuit(ParentCard.card, card);
        bool isCorrectOrder = SpiderSolitaireLogic.IsCorrectOrder(ParentCard.card, card);

        if (isSameSuit && isCorrectOrder) {
            return ParentCard.GetTopValidCard();
        }

        return this;

    }

    public StrippedCardBehaviour GetBottomValidCard() {
        if(ChildCard == null) {
            return this;
        }

        // Mirror of GetTopValidCard going downward, returning the lowest card of the run that
        // starts here.
        bool isSameSuit = SpiderSolitaireLogic.IsSameSuit(card, ChildCard.card);
        bool isCorrectOrder = SpiderSolitaireLogic.IsCorrectOrder(card, ChildCard.card);

        if (isSameSuit && isCorrectOrder) {
            return ChildCard.GetBottomValidCard();
        }

        return this;
    }


    //Get all of its parent cards from bottom to top
    public void GetAllAboveValidCards(ref List<StrippedCardBehaviour> cardList)
    {
        // Every parent is added without testing suit or order. A card with no parent returns
        // before the list is created, so a null list stays null.
        if (ParentCard == null)
        {
            return;
        }
        if (cardList == null)
        {
            cardList = new List<StrippedCardBehaviour>();
        }
        cardList.Add(ParentCard);

        ParentCard.GetAllAboveValidCards(ref cardList);
    }


    //Get all of its child cards from top to bottom
    public void GetAllBelowValidCards(ref List<StrippedCardBehaviour> cardList)
    {
        // Same walk as GetAllAboveValidCards, following ChildCard; it also skips the suit and
        // order test and leaves a null list null when there is no child.
        if (ChildCard == null)
        {
            return;
        }
        if (cardList == null)
        {
            cardList = new List<StrippedCardBehaviour>();
        }
        cardList.Add(ChildCard);

        ChildCard.GetAllBelowValidCards(ref cardList);
    }


    public bool MoveCardTo(StrippedCardBehaviour  moveToCard)
    {
        // A target that already has a child is refused and nothing changes, so a caller must check
        // the false result.
        if(moveToCard.ChildCard != null)
        {
            Debug.LogError(string.Format("Card to move: {0}. Slot {1}", card.ToString(), CardSlot));
            Debug.LogError(string.Format("{0}, slot {1}, has child card: {2}, slot {3}, something wrong", moveToCard.card.ToString(), moveToCard.CardSlot, moveToCard.ChildCard.card.ToString(), moveToCard.ChildCard.CardSlot));
            return false;
        }
        // Setting the parent clears the old parent's ChildCard. The slot assignment after it then
        // renumbers this card and everything below it.
        ParentCard = moveToCard;
        CardSlot = moveToCard.CardSlot + Constants.NUM_CARD_COLUMNS;
        return true;
    }

}
