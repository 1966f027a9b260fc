/*
 * Drives the undo button end to end through scripted scenes: each test builds a table from a
 * layout string, sends text commands through scene.Do, then checks the columns, the undo
 * controller's move list, the static CardGamelogic.UndoCount and its label. Every test starts from
 * Fresh.Table or Fresh.Scene, but statics such as UndoCount, CardsPerDraw and the OnPressUndoEvent
 * handlers are shared, so CardsPerDraw is set back to 1 right after use.
 */
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;
using GoogleMobileAds.Api;
using Play;
using UnityEngine;
using Xunit;

public class UndoTests
{
    [Fact]
    public void UndoPutsTheRunBackAndCoversTheCardItHadUncovered()
    {
        SpiderScene scene = Fresh.Table("#9D 5S 4S | 6S");
        SpiderSolitaireLogic table = scene.Game;
        List<CardMove> undone = new List<CardMove>();
        // The handler keeps what the event passes, so the test can check that the very instance
        // taken off the move list is the one broadcast.
        UndoController.OnPressUndoEvent += move => undone.Add(move);
        scene.Do("tap 10");
        // Single also checks that one tap recorded exactly one move.
        CardMove move = scene.Undo.MoveList.Single();

        scene.Do("click Button: Undo");

        Assert.Equal("#9D 5S 4S", table.Column(0));
        Assert.Equal("6S", table.Column(1));
        Assert.False(table.At(0).Interactable);
        Assert.Same(table.At(0), table.At(10).BlockedCards.Single());
        Assert.Same(move, undone.Single());
        Assert.Empty(scene.Undo.MoveList);
        // One undo uses one charge, taking the label from 5 down to 4.
        Assert.Equal(4, CardGamelogic.UndoCount);
        Assert.Equal("4", scene.Undo.UndoCountText[0].text);
        Assert.Equal("Undo", Object.FindObjectOfType<AudioSource>().Played.Last().name);

        // With the move list empty a second press undoes nothing and uses no charge.
        scene.Do("click Button: Undo");
        Assert.Equal(4, CardGamelogic.UndoCount);
    }

    [Fact]
    public void UndoTakesTheLastRowBackIntoTheStock()
    {
        SpiderScene scene = Fresh.Table("5S | | 7D", stockRows: 2);
        // Two stock rows of ten cards: dealing one row and undoing it puts all 20 back on the
        // deck.
        scene.Do("click Stock", "click Button: Undo");

        Assert.Equal("5S", scene.Game.Column(0));
        Assert.Equal("", scene.Game.Column(1));
        Assert.Equal(20, scene.Game.CardsOnDeck.Count);
        // Dealing again puts 2H on column 0 once more, so the returned row went back on top in its
        // old order.
        scene.Do("click Stock");
        Assert.Equal("5S 2H", scene.Game.Column(0));
    }

    [Fact]
    public void UndoOfARunOnAFoundationAlsoUndoesTheMoveThatCompletedIt()
    {
        SpiderScene scene = Fresh.Table("#4H KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S | #9D AS | 9C");
        SpiderSolitaireLogic table = scene.Game;
        // The tap finishes a king-to-ace spade run that goes to a foundation; one undo must take
        // back both that foundation move and the move that finished the run.
        scene.Do("tap 11", "click Button: Undo");

        Assert.Equal("#4H KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S", table.Column(0));
        Assert.Equal("#9D AS", table.Column(1));
        Assert.All(table.Foundations, f => Assert.Empty(f.CardsOnFoundation));
        Assert.Empty(scene.Undo.MoveList);
        // Parent links are rebuilt too: card 12 is again the child of card 2.
        Assert.Same(table.At(12), table.At(2).childCard);
    }

    [Fact]
    public void WithNoUndoLeftTheRewardedVideoGrantsMoreOrThePromptShows()
    {
        SpiderScene scene = Fresh.Scene();
        scene.Do("click Button: Play", "click Button: 1 Suit", "click Button: Menu", "click Button: Home");
        scene.Do("click Button: Play", "click Button: 1 Suit", "click Button: Hint");
        // The hint tap and five stock deals record six moves; five undos then use up all charges
        // and leave one move.
        scene.Do("tap " + scene.HintArrow.FromSlot, "click Stock", "click Stock", "click Stock", "click Stock", "click Stock");
        scene.Do("click Button: Undo", "click Button: Undo", "click Button: Undo", "click Button: Undo", "click Button: Undo");
        Assert.Equal(0, CardGamelogic.UndoCount);

        // At zero charges the press shows the prompt and keeps the move.
        scene.Do("click Button: Undo");
        Assert.Equal(AnimationHashID.TriggerGameScreenPrompt, scene.Undo.animation.Triggers.Last());
        Assert.Single(scene.Undo.MoveList);
        Assert.Equal("Out Of Move Button Press", Object.FindObjectOfType<AudioSource>().Played.Last().name);

        // With the internet flag set, the press shows a rewarded video and refills the counter to
        // UNDO_COUNT (label 5), still without undoing.
        AdController.hasInternet = true;
        scene.Do("click Button: Undo");
        Assert.Equal(AdManager.AdType.Video, scene.Ads.Shown.Single());
        Assert.Equal(CardGamelogic.UNDO_COUNT, CardGamelogic.UndoCount);
        Assert.Equal("5", scene.Undo.UndoCountText[0].text);
        Assert.Single(scene.Undo.MoveList);
    }

    [Fact]
    public void AfterTheRemoveAdsPurchaseUndoIsUnlimited()
    {
        SpiderScene scene = Fresh.Table("5S | 6S | 7S");
        // After the purchase an undo uses no charge and the counter's panel is hidden.
        IAPController.FinishPurchaseRemoveAdForTest();
        scene.Do("tap 0", "click Button: Undo");

        Assert.Equal(CardGamelogic.UNDO_COUNT, CardGamelogic.UndoCount);
        Assert.False(scene.Undo.UndoCountText[0].transform.parent.gameObject.activeSelf);
        Assert.Empty(scene.Undo.MoveList);
    }

    [Fact]
    public void TheFrameworkUndoEntriesTakeBackDrawsRefreshesAndPyramidMoves()
    {
        SpiderScene scene = Fresh.Table("5S | 6H", stockRows: 1);
        SpiderSolitaireLogic table = scene.Game;
        List<CardBehaviour> deck = table.CardsOnDeck.ToList();
        foreach (CardBehaviour card in deck.Take(3))
        {
            table.TransferCardToNewCardList(card, table.DrawnCards, table.cardGameLayout.DeckHolder, true);
        }
        // Draws are done by hand, then two draw moves are pushed so the one recorded with 1 is
        // undone first, putting deck[2] back at the front.
        scene.Undo.MoveList.Add(new DrawnCardMove(2, table));
        scene.Undo.MoveList.Add(new DrawnCardMove(1, table));
        scene.Do("click Button: Undo");
        Assert.Same(deck[2], table.CardsOnDeck[0]);

        // The second undo takes back the rest, leaving the deck in its first order.
        CardGamelogic.CardsPerDraw = 3;
        scene.Do("click Button: Undo");
        CardGamelogic.CardsPerDraw = 1;
        Assert.Equal(deck, table.CardsOnDeck);
        Assert.Empty(table.DrawnCards);

        // Undoing a refresh drops refreshDeck from 1 to 0 and moves the ten stock cards to
        // DrawnCards, the last one interactable.
        table.refreshDeck = 1;
        scene.Undo.MoveList.Add(new RefreshDeckMove(table));
        scene.Do("click Button: Undo");
        Assert.Equal(0, table.refreshDeck);
        Assert.Equal(10, table.DrawnCards.Count);
        Assert.True(table.DrawnCards.Last().Interactable);

        CardBehaviour taken = table.At(1);
        table.TransferCardToNewCardList(taken, table.DrawnCards, table.cardGameLayout.DeckHolder, true);
        ValidPyramidCardMove pyramid = new ValidPyramidCardMove();
        // The history lists slots 1 and 7; undo puts the card back in slot 1, at that slot's
        // position.
        pyramid.AddValidCardHistory(taken, new List<ValidMoveInfo> { new ValidMoveInfo(1, Vector3.zero), new ValidMoveInfo(7, Vector3.zero) });
        scene.Undo.MoveList.Add(pyramid);
        scene.Do("click Button: Undo");
        Assert.Same(taken, table.At(1));
        Assert.Equal(table.GetSlotPosition(1), taken.transform.position);
    }
}
