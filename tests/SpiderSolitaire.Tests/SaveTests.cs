/*
 * Checks that pausing in a game writes a JSON save under the persistent data path. The next start
 * must resume from that save and delete it, and leaving the game must remove it. The resumed game
 * is compared on columns, stock, foundations, score, move count, undo count and the types of its
 * undo entries.
 */
using System.IO;
using System.Linq;
using CardGameFramework;
using Play;
using Xunit;

public class SaveTests
{
    static string SavePath
    {
        get { return Path.Combine(UnityEngine.Application.persistentDataPath, "Spider_Solitaire_Data.json"); }
    }

    [Fact]
    public void APauseInGameSavesAndTheNextStartResumesThatGame()
    {
        SpiderScene scene = Fresh.Table("#9D 5S | 6S | 8C | JD | #3H KH QH JH 10H 9H 8H 7H 6H 5H 4H 3H 2H | AH", stockRows: 2, suits: 2);
        // Tap 10 moves 5S onto 6S, and tap 5 plays the AH to finish the hearts run. A stock draw
        // is then undone and redone, which makes five moves but leaves three undo entries.
        scene.Do("tap 10", "tap 5", "click Stock", "click Button: Undo", "click Stock", "pause");
        Assert.True(File.Exists(SavePath));
        int score = StatTrackingManager.PlayerScore;
        string[] columns = Enumerable.Range(0, 10).Select(scene.Game.Column).ToArray();

        scene = Fresh.Start();

        Assert.Equal(UIState.GAME, scene.UI.currentState);
        Assert.False(File.Exists(SavePath));
        Assert.Equal(columns, Enumerable.Range(0, 10).Select(scene.Game.Column).ToArray());
        // Two stock rows minus the one dealt leaves ten cards.
        Assert.Equal(10, scene.Game.CardsOnDeck.Count);
        Assert.Equal(13, scene.Game.Foundations[0].CardsOnFoundation.Count);
        Assert.Equal(score.ToString(), scene.Stats.score.text);
        Assert.Equal("5", scene.Stats.moves.text);
        Assert.Equal("4", scene.Undo.UndoCountText[0].text);
        Assert.Equal(new[] { typeof(ValidSpiderSolitaireCardMove), typeof(SpiderCardToFoundationMove), typeof(SpiderDrawnCardMove) }, scene.Undo.MoveList.Select(m => m.GetType()));

        // These two undos reverse the draw, then the foundation move, bringing the hearts run and
        // the AH back to columns 4 and 5.
        scene.Do("click Button: Undo", "click Button: Undo");
        Assert.Equal("#3H KH QH JH 10H 9H 8H 7H 6H 5H 4H 3H 2H", scene.Game.Column(4));
        Assert.Equal("AH", scene.Game.Column(5));
        Assert.Empty(scene.Game.Foundations[0].CardsOnFoundation);
        scene.Do("click Button: Undo");
        Assert.Equal("#9D 5S", scene.Game.Column(0));
    }

    [Fact]
    public void APauseOffTheGameWritesNothingAndLeavingTheGameDiscardsTheSave()
    {
        SpiderScene scene = Fresh.Scene();
        // A pause on the home screen writes nothing.
        scene.Do("pause");
        Assert.False(File.Exists(SavePath));

        scene.Do("click Button: Play", "click Button: 1 Suit", "pause");
        Assert.True(File.Exists(SavePath));
        scene.Do("click Button: Menu", "click Button: Home");
        Assert.False(File.Exists(SavePath));

        scene = Fresh.Start();
        Assert.Equal(UIState.HOME, scene.UI.currentState);
    }
}
