/*
 * Checks how the UI managers switch panels and how orientation and split-screen changes lay the
 * table out again. It also checks the left-hand layout, background themes and tilt input. Shown
 * lists the names of a manager's active direct children, so a panel counts as shown only if its
 * own GameObject is active. Orientation is driven through Screen.orientation, the camera aspect
 * and Engine.RunSeconds, and changes are collected from static events.
 */
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;
using Play;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    static string[] Shown(UIManager manager)
    {
        return manager.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    [Fact]
    public void EachStateShowsExactlyItsPanelsAndButtonsLeadThroughTheExit()
    {
        SpiderScene scene = Fresh.Scene();
        List<UIState> states = new List<UIState>();
        UIManager.OnChangeUIStateEvent += states.Add;

        scene.Do("click Button: Play", "click Button: 1 Suit", "click Button: Menu");
        Assert.Equal(new[] { "DarkBackground", "Panel-Game Screen", "Panel-Home Menu Overlay" }, Shown(scene.UI));
        // Each state change is reported once, in the order it happened.
        Assert.Equal(new[] { UIState.DRAW_CARD_OPTIONS, UIState.GAME, UIState.HOME_OVERLAY }, states);

        scene.Do("click Button: Settings");
        Assert.Equal(UIState.GAME_SETTINGS, scene.UI.currentState);
        Assert.Equal(UIState.SETTINGS, scene.Settings.currentState);
        // The settings manager keeps its own state, while UIManager.Instance stays the main UI.
        Assert.Same(scene.UI, UIManager.Instance);
        Assert.Equal(new[] { "Panel-Settings", "RestorePurchaseConfirmationUI" }, Shown(scene.Settings));

        scene.Do("click Button: Close Settings", "key H");
        Assert.Equal(UIState.NONE, scene.Settings.currentState);
        // Closing settings sets that manager back to NONE, and key H then goes from the game to
        // home.
        Assert.Equal(new[] { "DarkBackground", "Panel-Home Screen" }, Shown(scene.UI));

        GameObject loose = new GameObject("Button: Loose");
        loose.AddComponent<OnClickTriggerExitAnimation>();
        // A button with the exit animation but no UIPanel logs an error and leaves the state at
        // HOME.
        scene.Do("click Button: Loose");
        Assert.Equal(UIState.HOME, scene.UI.currentState);
        Assert.Contains("Error: Missing UIPanel on Button: Loose", Debug.Logged);
    }

    [Fact]
    public void TurningThePhoneLaysTheTableOutAgain()
    {
        SpiderScene scene = Fresh.Table("5S 4S 3S | 9H", stockRows: 1);
        SpiderSolitaireLayout layout = (SpiderSolitaireLayout)scene.Game.cardGameLayout;
        List<ScreenOrientation> turns = new List<ScreenOrientation>();
        OrientationController.OnChangeOrientation += turns.Add;
        Vector3 stock = layout.DeckHolders[0].position;

        scene.Do("rotate PortraitUpsideDown");
        // Turning upside down stays a portrait orientation, so no change is reported.
        Assert.Empty(turns);

        Screen.orientation = ScreenOrientation.LandscapeRight;
        Engine.RunSeconds(0.1f);
        Screen.orientation = ScreenOrientation.Portrait;
        Engine.RunSeconds(0.1f);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        scene.Camera.aspect = 16f / 9f;
        Engine.RunSeconds(0.5f);
        // The landscape-right and portrait turns last only 0.1 s each and are not reported. Only
        // the landscape-left turn, held for 0.5 s, is reported.
        Assert.Equal(new[] { ScreenOrientation.LandscapeLeft }, turns);

        Assert.Equal(layout.Landscape_DeckHolder_Pos, layout.DeckHolders[0].position);
        Assert.Equal(scene.Game.GetSlotPosition(10), scene.Game.At(10).transform.position);
        // In landscape, column 0 sits five horizontal spaces left of Landscape_Start_Pos.
        Assert.Equal(layout.Landscape_Start_Pos + new Vector3(-5 * layout.Landscape_HorizontalSpace, 0, 0), scene.Game.GetSlotPosition(0));
        Assert.Equal(Vector3.one * 1.5f, GameObject.Find("Top Bar").transform.localScale);

        AndroidRotationLockUtil.RotationAllowed = false;
        // With rotation not allowed, turning back to portrait after resume reports nothing, and
        // the stock stays away from its starting portrait position.
        scene.Do("resume", "rotate Portrait");
        Assert.Single(turns);
        Assert.NotEqual(stock, layout.DeckHolders[0].position);
    }

    [Fact]
    public void AWindowTwoThirdsOfAPortraitDisplayHighScalesTheBackgroundAndOneThirdKeepsIt()
    {
        Fresh.Device();
        Fresh.Start(split: 2f / 3).Do("click Button: Play", "click Button: 1 Suit");
        // A window two thirds of the display high counts as PORTRAITTHIN and scales the background
        // to 0.8. One third counts as PORTRAITWIDE and keeps scale 1.
        Assert.Equal(OrientationController.SplitAspect.PORTRAITTHIN, OrientationController.CurrentSplitAspect);
        Assert.Equal(Vector3.one * 0.8f, GameObject.Find("Background").transform.localScale);

        Fresh.Device();
        Fresh.Start(split: 1f / 3).Do("click Button: Play", "click Button: 1 Suit");
        Assert.Equal(OrientationController.SplitAspect.PORTRAITWIDE, OrientationController.CurrentSplitAspect);
        Assert.Equal(Vector3.one, GameObject.Find("Background").transform.localScale);
    }

    [Fact]
    public void TheLeftHandLayoutMovesTheStockAndFoundationsAcross()
    {
        SpiderScene scene = Fresh.Table("5S | 9H", stockRows: 1);
        SpiderSolitaireLayout layout = (SpiderSolitaireLayout)scene.Game.cardGameLayout;
        List<bool> changes = new List<bool>();
        GameSettings.OnRightHandSettingChange += changes.Add;

        scene.Do("click Button: Settings", "click Button: Right Hand");

        // The toggle reports false once and moves the stock to the portrait top-pile position. It
        // also swaps the top piles so pile 1 is left of pile 0, and stores 0 under
        // RightHandLayout.
        Assert.Equal(new[] { false }, changes);
        Assert.Equal(layout.Portrait_TopPile_Pos, layout.DeckHolders[0].position);
        Assert.True(layout.TopPile[1].position.x < layout.TopPile[0].position.x);
        Assert.Equal(0, PlayerPrefs.GetInt("RightHandLayout", 1));
    }

    [Fact]
    public void BackgroundsCycleAndWrapAround()
    {
        SpiderScene scene = Fresh.Scene();
        // Each background button is named after the theme shown. Original goes to Dark, Dark to
        // Forest, and Forest wraps round to Original.
        scene.Do("click Button: Background Original Theme", "click Button: Background Dark Theme");
        Assert.Equal("Forest Theme", scene.Backgrounds.name.text);
        scene.Do("click Button: Background Forest Theme");
        Assert.Equal("Original Theme", scene.Backgrounds.name.text);
    }

    [Fact]
    public void TiltIsReadOnlyInTheGame()
    {
        SpiderScene scene = Fresh.Scene();
        List<float> tilts = new List<float>();
        int still = 0;
        TiltDeviceController.OnTiltLeftRight += tilts.Add;
        TiltDeviceController.OnNonTilt += () => still++;
        Assert.False(Input.gyro.enabled);

        // The gyro is off until a game starts. A 0.2 tilt then reports no left-right tilt but
        // raises the non-tilt event.
        scene.Do("click Button: Play", "click Button: 1 Suit", "tilt 0.2");
        Assert.True(Input.gyro.enabled);
        Assert.Empty(tilts);
        Assert.True(still > 0);

        scene.Do("tilt 1");
        // A full tilt of 1 is reported as 0.75.
        Assert.Equal(0.75f, tilts.Last());
    }
}
