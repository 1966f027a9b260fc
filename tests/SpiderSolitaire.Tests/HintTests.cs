/*
 * Drives a fresh Spider table through scripted clicks, taps and waits, and checks where the hint
 * arrow points, when the out-of-moves notice opens and when auto-complete is offered. Each table
 * string lists columns left to right, split by |. Slot numbers address cards as row times ten plus
 * column, so slot 10 is the second card of column 0. Static events are subscribed to count button
 * presses, and each case lays out a new table with Fresh.Table.
 */
using System.Linq;
using CardGameFramework;
using Play;
using Xunit;

public class HintTests
{
    [Fact]
    public void TheHintPointsFromARunToItsSameSuitPlace()
    {
        SpiderScene scene = Fresh.Table("#9D 5S 4S | 6H | 6S");
        int presses = 0;
        HintController.OnHintButtonPress += () => presses++;

        scene.Do("click Button: Hint");

        Assert.Equal(1, presses);
        // 5S 4S is a same-suit run, so its best place is the 6S at slot 2 (column 2, row 0) rather
        // than the 6H. The arrow is drawn at that card's own position.
        Assert.Equal(10, scene.HintArrow.FromSlot);
        Assert.Equal(2, scene.HintArrow.ToSlot);
        Assert.Equal(scene.Game.At(2).transform.position, scene.HintArrow.transform.position);

        scene = Fresh.Table("KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S | #5D 4D 3S 2S AS", fullFoundations: 6, suits: 2);
        scene.Do("click Button: Hint");
        // Slot 41 is the AS at row 4 of column 1. Slot 110 is the 2S at row 11 of column 0, where
        // the AS completes the K-to-A run.
        Assert.Equal(41, scene.HintArrow.FromSlot);
        Assert.Equal(110, scene.HintArrow.ToSlot);

        scene = Fresh.Table("#5S 4S | 5H");
        scene.Do("click Button: Hint");
        // With only the 5H open, the hint falls back to a different-suit 5 at slot 1.
        Assert.Equal(10, scene.HintArrow.FromSlot);
        Assert.Equal(1, scene.HintArrow.ToSlot);
    }

    [Fact]
    public void WithNoMoveTheHintPointsAtTheStockOrOpensTheNotice()
    {
        SpiderScene scene = Fresh.Table("5S | 9H | JD", stockRows: 1);
        scene.Do("click Button: Hint");
        // FromSlot -1 with the arrow still shown is the stock case: no card can move, but one
        // stock row remains.
        Assert.Equal(-1, scene.HintArrow.FromSlot);
        Assert.True(scene.HintArrow.gameObject.activeSelf);

        scene.Do("click Stock", "click Button: Hint");
        // Once the only stock row is dealt, the arrow hides and the notice opens instead.
        Assert.False(scene.HintArrow.gameObject.activeSelf);
        Assert.True(scene.OutOfMoves.OutOfMoveUI.activeSelf);
        scene.Do("click Button: OK Out Of Moves");
        Assert.False(scene.OutOfMoves.OutOfMoveUI.activeSelf);
    }

    [Fact]
    public void ANoticeFollowsARunThatLeavesNoMoveUnlessAnUndoComesFirst()
    {
        const string table = "KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S | AS | 9D | 5C";
        SpiderScene scene = Fresh.Table(table);
        // Slot 1 is the AS, which completes the run on 2S. The notice does not open after one
        // second but has opened after four seconds in total.
        scene.Do("tap 1", "wait 1");
        Assert.False(scene.OutOfMoves.OutOfMoveUI.activeSelf);
        scene.Do("wait 3");
        Assert.True(scene.OutOfMoves.OutOfMoveUI.activeSelf);

        scene = Fresh.Table(table);
        // An undo inside that delay keeps the notice closed.
        scene.Do("tap 1", "click Button: Undo", "wait 5");
        Assert.False(scene.OutOfMoves.OutOfMoveUI.activeSelf);

        // The last row completes two runs: the first leaves no move, the second uncovers one.
        const string run = " KH QH JH 10H 9H 8H 7H 6H 5H 4H 3H 2H";
        scene = Fresh.Table("#AD" + run + " | #2S" + run + " | 9C | 9C | 9C | 9C | 9C | 9C | 9C | 9C", stock: "AH AH AC AC AC AC AC AC AC AC", suits: 4);
        scene.Do("click Stock", "wait 5");
        Assert.Equal(2, scene.Game.Foundations.Count(f => f.CardsOnFoundation.Count == 13));
        Assert.False(scene.OutOfMoves.OutOfMoveUI.activeSelf);
    }

    [Fact]
    public void AutoCompleteFinishesANearlyWonTable()
    {
        SpiderScene scene = Fresh.Table("KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S | AS | 2S", fullFoundations: 7);
        // The trigger is already set on the animator once the table is laid out, before any click.
        Assert.Equal(AnimationHashID.TriggerAutoCompletePortrait, scene.AutoComplete.animator.Triggers.Single());

        scene.Do("click Button: Auto Complete");

        Assert.Equal(UIState.GAME_WIN, scene.UI.currentState);
        Assert.Equal(2, scene.Undo.MoveList.Count);
    }

    [Fact]
    public void NoAutoCompleteWhileACardIsFaceDown()
    {
        SpiderScene scene = Fresh.Table("#4H KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S | AS | 2S");
        Assert.Empty(scene.AutoComplete.animator.Triggers);
    }
}
