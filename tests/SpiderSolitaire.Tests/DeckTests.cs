/*
 * Checks, with xUnit, how SpiderSolitaireDeckCreation builds decks: the spider deck for 1, 2, 4
 * and 7 suits, the fixed tutorial decks with cards at known indexes, and the deck for classic
 * mode, plus how CardDeck's two GetCard overloads differ. Every creation comes from the Creation
 * helper, and one step seeds UnityEngine.Random so that the shuffle it checks is repeatable.
 */
using System.Linq;
using CardGameFramework;
using Xunit;

public class DeckTests
{
    static SpiderSolitaireDeckCreation Creation(int suits)
    {
        return new SpiderSolitaireDeckCreation(null, 1, suits);
    }

    [Theory]
    [InlineData(1, 8)]
    [InlineData(2, 4)]
    [InlineData(4, 2)]
    [InlineData(7, 2)]
    public void SpiderDeckHoldsWholeSetsOfItsSuits(int suits, int setsOfEachSuit)
    {
        CardDeck deck = Creation(suits).GenerateSpiderDeck(suits);

        // 104 cards is 8 whole sets of 13.
        Assert.Equal(104, deck.cards.Count);
        foreach (var suit in deck.cards.GroupBy(c => c.GetCardSuit()))
        {
            for (int value = 1; value <= 13; value++)
            {
                Assert.Equal(setsOfEachSuit, suit.Count(c => c.GetCardIntValue() == value));
            }
        }
        // With integer division, 2 suits expect 104 / 13 / 4 = 2 distinct suits, and 7 suits
        // expect 104 / 13 / 2 = 4, so only four suits appear.
        Assert.Equal(104 / 13 / setsOfEachSuit, deck.cards.Select(c => c.GetCardSuit()).Distinct().Count());
    }

    [Fact]
    public void TutorialDecksPutTheirNamedCardsInPlace()
    {
        CardDeck tutorial = Creation(2).GenerateTutorialDeck();
        Assert.Equal(104, tutorial.cards.Count);
        Assert.Equal(new Card(CardType.Spades, 5), tutorial.GetCard(50));
        Assert.Equal(new Card(CardType.Diamond, 8), tutorial.GetCard(70));
        Assert.Equal(new Card(CardType.Spades, 6), tutorial.GetCard(103));

        CardDeck classic = Creation(4).GenerateTutorialCardDeck();
        Assert.Equal(52, classic.cards.Count);
        Assert.Equal(52, classic.cards.Distinct().Count());
        Assert.Equal(new Card(CardType.Diamond, 10), classic.GetCard(23));
        Assert.Equal(new Card(CardType.Heart, 12), classic.GetCard(51));

        // This shuffle picks one pile more often than it has cards in the first 24 draws.
        UnityEngine.Random.InitState(527);
        Assert.Equal(52, Creation(4).GenerateTutorialCardDeck().cards.Distinct().Count());

        // Classic mode yields 104 cards even from a creation built for 4 suits.
        Assert.Equal(104, Creation(4).CreateDeck(GameModeManager.GameMode.Classic).cards.Count);
    }

    [Fact]
    public void GetCardBySuitTakesTheCardOutButGetCardByIndexDoesNot()
    {
        CardDeck deck = CardDeck.GenerateSortedCardDeck();

        Assert.Equal(new Card(CardType.Club, 1), deck.GetCard(3));
        Assert.Equal(52, deck.cards.Count);

        Assert.Equal(new Card(CardType.Heart, 12), deck.GetCard(CardType.Heart, 12));
        Assert.Equal(51, deck.cards.Count);
        // The removed card is gone, so asking for it again gives null.
        Assert.Null(deck.GetCard(CardType.Heart, 12));
    }
}
