using System.Collections.Generic;
using UnityEngine;

namespace CardGameFramework
{
    /// <summary>
    /// An ordered list of cards; dealing takes cards off its end.
    /// </summary>
    public class CardDeck
    {
        public List<Card> cards = new List<Card>();

        static readonly CardType[] AllSuits = { CardType.Spades, CardType.Heart, CardType.Diamond, CardType.Club };

        /// <summary>
        /// 104 cards: the four suits, Ace to King, twice.
        /// </summary>
        public static CardDeck GenerateDoubleCardDeck()
        {
            CardDeck deck = new CardDeck();
            deck.GenerateCertainSuitsDeck(AllSuits, 2);
            return deck;
        }

        /// <summary>
        /// 52 cards ordered by rank, then suit: cards i*4 to i*4+3 are the four suits of rank i+1.
        /// </summary>
        public static CardDeck GenerateSortedCardDeck()
        {
            CardDeck deck = new CardDeck();
            for (int value = 1; value <= 13; value++)
            {
                foreach (CardType suit in AllSuits)
                {
                    deck.AddCard(new Card(suit, value));
                }
            }
            return deck;
        }

        /// <summary>
        /// Adds Ace to King of each listed suit, the whole list as many times as copies.
        /// </summary>
        public void GenerateCertainSuitsDeck(CardType[] suits, int copies)
        {
            for (int copy = 0; copy < copies; copy++)
            {
                foreach (CardType suit in suits)
                {
                    for (int value = 1; value <= 13; value++)
                    {
                        AddCard(new Card(suit, value));
                    }
                }
            }
        }

        public void ShuffleDeck()
        {
            for (int i = cards.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                Card temp = cards[i];
                cards[i] = cards[j];
                cards[j] = temp;
            }
        }

        public void AddCard(Card card)
        {
            cards.Add(card);
        }

        public void RemoveCards(int index, int count)
        {
            cards.RemoveRange(index, count);
        }

        /// <summary>
        /// The card at index; it stays in the deck.
        /// </summary>
        public Card GetCard(int index)
        {
            return cards[index];
        }

        /// <summary>
        /// Takes the first card of that suit and value out of the deck; null when there is none.
        /// </summary>
        public Card GetCard(CardType suit, int value)
        {
            Card card = cards.Find(c => c.GetCardSuit() == suit && c.GetCardIntValue() == value);
            if (card != null)
            {
                cards.Remove(card);
            }
            return card;
        }
    }
}
