/*
 * Defines four suits and a card whose suit and value can't change. A card has value equality, a
 * matching hash, creation from CardData, and a short text form used in printed tables.
 */
namespace CardGameFramework
{
    public enum CardType
    {
        Spades,
        Heart,
        Diamond,
        Club
    }

    /// <summary>
    /// One playing card: a suit and a value from 1 (Ace) to 13 (King).
    /// </summary>
    public class Card
    {
        readonly CardType suit;
        readonly int value;

        public Card(CardType cardSuit, int cardValue)
        {
            suit = cardSuit;
            value = cardValue;
        }

        public int GetCardIntValue()
        {
            return value;
        }

        public CardType GetCardSuit()
        {
            return suit;
        }

        public static Card GetCardFromJSON(CardData data)
        {
            return new Card(data.Suit, data.Number);
        }

        public override bool Equals(object obj)
        {
            Card other = obj as Card;
            return other != null && other.suit == suit && other.value == value;
        }

        public override int GetHashCode()
        {
            // For example, Heart (1) with value 10 hashes to 110, and values below 100 never
            // collide across suits.
            return (int)suit * 100 + value;
        }

        /// <summary>
        /// Rank and suit letter, e.g. "10H", "KS", "AD".
        /// </summary>
        public override string ToString()
        {
            string[] ranks = { "?", "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
            // Values outside 1 to 13 print as plain numbers. The suit letter is the first letter
            // of the enum name, so 11 of Diamond prints "JD".
            string rank = value >= 1 && value <= 13 ? ranks[value] : value.ToString();
            return rank + suit.ToString().Substring(0, 1);
        }
    }
}
