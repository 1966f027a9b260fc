/*
 * Plays whole Spider games through the scene script to check dealing, tap-to-move, the stock,
 * foundations, winning and restarting. Each test subscribes to a static CardGamelogic event to
 * count what the logic reports. It then compares columns rendered as text and the entries in the
 * undo list. In that text a leading # marks a card still face down. Slot numbers are row times ten
 * plus column, which is why CardSlot % 10 groups cards into columns.
 */
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;
using Play;
using UnityEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void LoadingLeadsToTheTutorialPromptUntilTheTutorialIsDone()
    {
        // Whether the tutorial is done decides the first screen after loading.
        Assert.Equal(UIState.TUTORIAL_PROMPT, Fresh.Scene(tutorialDone: false).UI.currentState);
        Assert.Equal(UIState.HOME, Fresh.Scene(tutorialDone: true).UI.currentState);
    }

    [Theory]
    [InlineData("Button: 1 Suit", 1)]
    [InlineData("Button: 4 Suits", 4)]
    public void ASuitButtonDealsANewGame(string button, int suits)
    {
        SpiderScene scene = Fresh.Scene();
        int dealt = 0;
        CardGamelogic.FinishDealCardsEvent += logic => dealt++;
        scene.Do("click Button: Play", "click " + button);

        SpiderSolitaireLogic table = scene.Game;
        Assert.Equal(UIState.GAME, scene.UI.currentState);
        Assert.Equal(GameModeManager.GameMode.Classic, GameModeManager.currentGameMode);
        Assert.Equal(1, dealt);
        // 54 cards are dealt and 50 are left over, enough for five stock rows of ten.
        Assert.Equal(54, table.CardsOnTable.Count);
        Assert.Equal(50, table.CardsOnDeck.Count);
        Assert.Equal(suits, table.CardsOnTable.Concat(table.CardsOnDeck).Select(c => c.GetCard().GetCardSuit()).Distinct().Count());
        // The 54 dealt cards give six each to the first four columns and five each to the other
        // six.
        Assert.Equal(new[] { 6, 6, 6, 6, 5, 5, 5, 5, 5, 5 }, Enumerable.Range(0, 10).Select(col => table.CardsOnTable.Count(c => c.CardSlot % 10 == col)));
        foreach (CardBehaviour card in table.CardsOnTable)
        {
            // Only the bottom card of each column, the one with no child, is unblocked and
            // playable.
            bool last = card.childCard == null;
            Assert.Equal(last, card.numberOfBlockerCards == 0);
            Assert.Equal(last, card.Interactable);
        }
    }

    [Fact]
    public void ATapMovesARunToItsBestPlaceAndTurnsUpTheCardUnderIt()
    {
        SpiderScene scene = Fresh.Table("#9D 5S 4S | 6H | 6S | 8C");
        List<CardBehaviour> moved = new List<CardBehaviour>();
        CardGamelogic.ValidMoveEvent += (logic, card) => moved.Add(card);
        SpiderSolitaireLogic table = scene.Game;

        // Slot 10 is the 5S, and tapping it lifts 5S 4S together; ValidMoveEvent reports only the
        // 5S.
        scene.Do("tap 10");

        Assert.Equal("9D", table.Column(0));
        // The 6S is chosen over the 6H because its suit matches the run.
        Assert.Equal("6S 5S 4S", table.Column(2));
        Assert.Equal("5S", moved.Single().GetCard().ToString());
        ValidSpiderSolitaireCardMove move = Assert.IsType<ValidSpiderSolitaireCardMove>(scene.Undo.MoveList.Single());
        // The undo entry records slot 10 as the slot the run left.
        Assert.Equal(10, move.previousSlot);
        Assert.True(table.At(0).Interactable);
    }

    [Fact]
    public void WithoutASameSuitPlaceARunGoesOnAnySuitThenIntoAnEmptyColumn()
    {
        SpiderScene scene = Fresh.Table("9D 5S | 6H | | 8C 7D");
        SpiderSolitaireLogic table = scene.Game;

        // The first tap puts 5S on the 6H rather than into the empty column 2. Slot 11 is then
        // that 5S, and the second tap sends it on to the empty column.
        scene.Do("tap 10", "tap 11");

        Assert.Equal("6H", table.Column(1));
        Assert.Equal("5S", table.Column(2));
        Assert.Equal("9D", table.Column(0));
    }

    [Fact]
    public void TapsThatCannotMoveMoveNothing()
    {
        SpiderScene scene = Fresh.Table("#9D 5S 4H | 6S | #8C 7D");
        int invalid = 0;
        CardGamelogic.InValidMoveEvent += logic => invalid++;
        SpiderSolitaireLogic table = scene.Game;

        // 5S 4H is not a same-suit run, and slots 0 and 2 hold face-down cards, so none of the
        // three taps moves anything. Only one of them raises the invalid-move event, and none adds
        // an undo entry.
        scene.Do("tap 10", "tap 0", "tap 2");

        Assert.Equal("#9D 5S 4H", table.Column(0));
        Assert.Equal("#8C 7D", table.Column(2));
        Assert.Equal(1, invalid);
        Assert.Empty(scene.Undo.MoveList);
    }

    [Fact]
    public void TheStockDealsFiveRowsOfFaceUpCardsThenRefuses()
    {
        SpiderScene scene = Fresh.Table("5S | | 7D", stockRows: 5);
        SpiderSolitaireLogic table = scene.Game;
        int draws = 0;
        CardGamelogic.DrawCardEvent += (logic, card) => draws++;

        scene.Do("click Stock");
        // One stock row gives every column a card, the empty column 1 included, and leaves every
        // card on the table unblocked.
        Assert.Equal("5S 2H", table.Column(0));
        Assert.Equal("2H", table.Column(1));
        Assert.IsType<SpiderDrawnCardMove>(scene.Undo.MoveList.Single());
        Assert.True(table.CardsOnTable.All(c => c.numberOfBlockerCards == 0));

        // Five stock rows are 50 cards. After these clicks the stock is empty and the table holds
        // those 50 plus the 2 it started with.
        scene.Do("click Stock", "click Stock", "click Stock", "click Stock", "click Stock");
        Assert.Equal(5, draws);
        Assert.Empty(table.CardsOnDeck);
        Assert.Equal(52, table.CardsOnTable.Count);
    }

    [Fact]
    public void AFullRunGoesToAFoundationAndTheLastOneWinsTheGame()
    {
        // Seven foundations are already full, so this run is the eighth and last.
        SpiderScene scene = Fresh.Table("#4H KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S | AS | 9D", fullFoundations: 7);
        SpiderSolitaireLogic table = scene.Game;
        int piles = 0;
        CardGamelogic.CardMovedToPileEvent += logic => piles++;

        // Slot 1 is the AS. It completes KS to AS, which goes to foundation 7 and uncovers the 4H
        // beneath.
        scene.Do("tap 1");

        Assert.Equal(1, piles);
        Assert.Equal("4H", table.Column(0));
        Assert.Equal("", table.Column(1));
        Assert.Equal(13, table.Foundations[7].CardsOnFoundation.Count);
        SpiderCardToFoundationMove move = Assert.IsType<SpiderCardToFoundationMove>(scene.Undo.MoveList.Single());
        // The foundation move is a single undo entry that keeps the card move that triggered it.
        Assert.NotNull(move.previousValidCardMove);
        Assert.Equal(UIState.GAME_WIN, scene.UI.currentState);
    }

    [Fact]
    public void RestartDealsANewGameWithTheSameSuits()
    {
        SpiderScene scene = Fresh.Scene();
        scene.Do("click Button: Play", "click Button: 2 Suits", "click Stock");
        int restarts = 0;
        CardGamelogic.RestartGameEvent += logic => restarts++;

        // The stock was drawn from before the restart, yet the new deal has a full 50-card stock
        // and an empty undo list.
        scene.Do("click Button: Menu", "click Button: Restart");

        Assert.Equal(1, restarts);
        Assert.Equal(UIState.GAME, scene.UI.currentState);
        Assert.Equal(50, scene.Game.CardsOnDeck.Count);
        Assert.Empty(scene.Undo.MoveList);
        Assert.Equal(2, scene.Game.CardsOnTable.Concat(scene.Game.CardsOnDeck).Select(c => c.GetCard().GetCardSuit()).Distinct().Count());
    }
}
