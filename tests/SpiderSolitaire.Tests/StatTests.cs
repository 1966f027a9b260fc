/*
 * Follows score, move count, timer and combo through a game, then checks the win panel's bonuses
 * and the values reported to leaderboards. Tests read and set StatTrackingManager's static fields
 * directly and compare them with the texts shown by StatUI and the win panel. TwoRuns holds two
 * nearly complete runs, KS to 2S and KH to 2H. Each is finished by tapping its ace at slot 1 or
 * slot 3.
 */
using CardGameFramework;
using Play;
using Xunit;

public class StatTests
{
    const string TwoRuns = "#9D KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S | AS | KH QH JH 10H 9H 8H 7H 6H 5H 4H 3H 2H | AH | 9C";

    [Fact]
    public void ScoreMovesAndTimeFollowTheGame()
    {
        SpiderScene scene = Fresh.Table("#9D 5S | 6S | 8C | JD", stockRows: 1);
        scene.Do("wait 2");
        Assert.True(StatTrackingManager.GameTimer >= 2);
        Assert.Equal(StatUI.ConvertToTimeUI(StatTrackingManager.GameTimer), scene.Stats.time.text);

        scene.Do("tap 10");
        // A card move scores 10 and counts as one move.
        Assert.Equal("10", scene.Stats.score.text);
        Assert.Equal("1", scene.Stats.moves.text);

        scene.Do("click Button: Hint");
        // A hint costs one point and also counts as a move.
        Assert.Equal("9", scene.Stats.score.text);
        Assert.Equal("2", scene.Stats.moves.text);

        scene.Do("click Button: Undo");
        // Undo takes the score down to 0 and still counts as a move.
        Assert.Equal("0", scene.Stats.score.text);
        Assert.Equal("3", scene.Stats.moves.text);

        scene.Do("click Button: Hint", "click Stock");
        // At score 0 neither the hint nor the stock draw lowers the score, but both still count as
        // moves.
        Assert.Equal("0", scene.Stats.score.text);
        Assert.Equal("5", scene.Stats.moves.text);

        scene.Do("key H");
        Assert.Equal(UIState.HOME, scene.UI.currentState);
        // Going home resets both moves and timer to 0.
        Assert.Equal(0, StatTrackingManager.PlayerMoves);
        Assert.Equal(0, StatTrackingManager.GameTimer);

        // The game screen shown a second time still scores each move once.
        scene.Do("click Button: Play");
        Fresh.Save("#9D 5S | 6S | 8C | JD");
        scene.Do("click Button: 1 Suit", "tap 10");
        Assert.Equal("10", scene.Stats.score.text);
    }

    [Fact]
    public void ComboGrowsWithEachRunAndTwoRowsInARowResetIt()
    {
        SpiderScene scene = Fresh.Table(TwoRuns, stockRows: 2);
        scene.Do("tap 1", "tap 3");
        // The first completed run scores 10 and the second 15, raising the combo to 2.
        Assert.Equal(10 + 15, StatTrackingManager.PlayerScore);
        Assert.Equal(2, StatTrackingManager.NumberOfCombo);

        scene.Do("click Stock");
        // One stock row keeps the combo, but a second row in a row resets it to 0.
        Assert.Equal(2, StatTrackingManager.NumberOfCombo);
        scene.Do("click Stock");
        Assert.Equal(0, StatTrackingManager.NumberOfCombo);
    }

    [Fact]
    public void AWonGameShowsItsBonusesAndReportsToTheLeaderboards()
    {
        SpiderScene scene = Fresh.Table("KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S | AS", fullFoundations: 7, suits: 2);
        scene.Do("wait 9", "tap 1", "wait 5");

        Assert.Equal(UIState.GAME_WIN, scene.UI.currentState);
        Assert.Equal("1", scene.WinPanel.MovesUI.text);
        // With 1 move the move bonus is +99. The time bonus is 300 minus the whole seconds played,
        // so exactly 9 s gives +291.
        Assert.Equal("+99", scene.WinPanel.BonusFromMoveUI.text);
        int seconds = (int)StatTrackingManager.GameTimer;
        Assert.True(seconds >= 9);
        Assert.Equal("+" + (300 - seconds), scene.WinPanel.BonusFromTimeUI.text);
        int total = 10 + 99 + 300 - seconds;
        Assert.Equal(total.ToString(), scene.WinPanel.ScoreUI.text);
        // The 2-suit win reports score, moves and time under keys ending in _1_2.
        Assert.Equal(total, GameServicesManager.ReportedValues["highest_score_1_2"]);
        Assert.Equal(1, GameServicesManager.ReportedValues["lowest_moves_1_2"]);
        Assert.Equal(seconds, GameServicesManager.ReportedValues["shortest_time_1_2"]);
    }

    [Fact]
    public void BonusesStopAtZeroAndALaterLowerWinCountsUpFromZero()
    {
        const string nearlyWon = "KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S | AS";
        SpiderScene scene = Fresh.Table(nearlyWon, fullFoundations: 7);
        StatTrackingManager.PlayerScore = 1000;
        StatTrackingManager.PlayerMoves = 150;
        StatTrackingManager.GameTimer = 400;
        scene.Do("tap 1", "wait 5");

        // With 150 moves and 400 s both bonuses clamp to +0. The total is the preset 1000 plus 10
        // for the move that completed the run.
        Assert.Equal("+0", scene.WinPanel.BonusFromMoveUI.text);
        Assert.Equal("+0", scene.WinPanel.BonusFromTimeUI.text);
        Assert.Equal("1010", scene.WinPanel.ScoreUI.text);

        scene.Do("click Button: New Game");
        Fresh.Save(nearlyWon, fullFoundations: 7);
        scene.Do("click Button: 1 Suit", "tap 1", "wait 5");
        Assert.Equal(UIState.GAME_WIN, scene.UI.currentState);
        // After New Game the stats start again. The score shown and reported is this game's own,
        // not the higher 1010.
        Assert.Equal(GameServicesManager.ReportedValues["highest_score_1_1"].ToString(), scene.WinPanel.ScoreUI.text);
    }
}
