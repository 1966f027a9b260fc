/*
 * Walks the tutorial from its prompt to the end. It checks the tutorial's own table, the dimming
 * of cards outside each step, the prompt text and when the tutorial counts as finished.
 * StartTutorial opens it from a scene where the tutorial is not yet done. Prompt returns the text
 * of the single UIPromptBehaviour under the prompts object, or null when there is none;
 * SingleOrDefault throws if there are several. Slots are row times ten plus column.
 */
using System.Linq;
using CardGameFramework;
using Play;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static SpiderScene StartTutorial()
    {
        SpiderScene scene = Fresh.Scene(tutorialDone: false);
        scene.Do("click Button: Tutorial");
        return scene;
    }

    static string Prompt(SpiderScene scene)
    {
        UIPromptBehaviour prompt = scene.Prompts.GetComponentsInChildren<UIPromptBehaviour>().SingleOrDefault();
        return prompt == null ? null : prompt.text.text;
    }

    [Fact]
    public void TheTutorialDealsItsOwnTableWithTheStockBlocked()
    {
        SpiderScene scene = StartTutorial();
        SpiderSolitaireLogic table = scene.Tutorial;

        Assert.Equal(UIState.GAME_TUTORIAL, scene.UI.currentState);
        Assert.Equal(GameModeManager.GameMode.Tutorial, GameModeManager.currentGameMode);
        // Slot 53 is the 5S at row 5 of column 3, and slot 44 is the 6S at row 4 of column 4: the
        // pair the first step uses.
        Assert.Equal("5S", table.At(53).GetCard().ToString());
        Assert.Equal("6S", table.At(44).GetCard().ToString());
        GameObject stock = table.cardGameLayout.DeckHolder.Find("Stock").gameObject;
        // The stock is blocked by turning off its collider and giving it the Inactive material,
        // and the stock cards are hidden.
        Assert.False(stock.GetComponent<Collider>().enabled);
        Assert.Equal("Inactive", stock.GetComponent<Renderer>().material.name);
        Assert.All(table.CardsOnDeck, c => Assert.False(c.gameObject.activeSelf));
        Assert.StartsWith("<size=125%><b>Welcome", Prompt(scene));

        // Skip Tutorial on the prompt goes straight home.
        Fresh.Scene(tutorialDone: false).Do("click Button: Skip Tutorial");
        Assert.Equal(UIState.HOME, UIManager.Instance.currentState);
    }

    [Fact]
    public void AValidMoveStepWaitsForItsOwnMoveOnly()
    {
        SpiderScene scene = StartTutorial();
        SpiderSolitaireLogic table = scene.Tutorial;
        scene.Do("click Button: OK");
        Assert.Contains("move that 5 onto the 6", Prompt(scene));
        Assert.Equal(53, scene.TutorialArrow.FromSlot);
        Assert.Equal(44, scene.TutorialArrow.ToSlot);
        // Cards outside the step are dimmed, while the target 6S is not.
        Assert.True(table.At(52).isDimmed);
        Assert.False(table.At(44).isDimmed);

        // Taps on other cards do nothing. No move is recorded in the tutorial table's own undo
        // controller, and the prompt stays on the same step.
        scene.Do("tap 52", "tap 44");
        Assert.Empty(scene.Tutorial.GetComponent<UndoController>().MoveList);
        Assert.Contains("move that 5 onto the 6", Prompt(scene));

        scene.Do("tap 53");
        // Column 4 holds four cards above the 6S, so skipping four leaves just the moved pair.
        Assert.Equal("6S 5S", string.Join(" ", table.Column(4).Split(' ').Skip(4)));
        Assert.Contains("The Suits", Prompt(scene));
        // The next step lights its own cards, such as slot 43, while slot 52 stays dimmed.
        Assert.False(table.At(43).isDimmed);
        Assert.True(table.At(52).isDimmed);
    }

    [Fact]
    public void EveryStepLeadsToTheEndAndTheTutorialIsNotOfferedAgain()
    {
        SpiderScene scene = StartTutorial();
        int finished = 0;
        CardGamelogic.OnTutorialFinishEvent += () => finished++;
        scene.Do("click Button: OK", "tap 53", "tap 43", "tap 44", "click Button: OK", "click Button: OK");
        Assert.True(GameObject.Find("Button: Hint").activeSelf);

        foreach (string slot in "50 51 52 42 32 34 45 46 36 26 16 6".Split(' '))
        {
            scene.Do("tap " + slot);
        }
        Assert.Contains("Empty Slot", Prompt(scene));
        scene.Do("click Button: OK");
        foreach (string slot in "40 30 20 10 0 24 14 4 47 37 27 91 61 41 31 21 11 1 17 58".Split(' '))
        {
            scene.Do("tap " + slot);
        }
        Assert.Contains("Drawing Cards", Prompt(scene));
        scene.Do("click Button: OK", "click Stock");
        Assert.Contains("5 Sets", Prompt(scene));
        scene.Do("click Button: OK");
        // The tutorial counts as finished only after the last OK. That OK fires the finish event
        // once and reports nothing to leaderboards.
        Assert.False(CardGamelogic.TutorialFinish);
        scene.Do("click Button: OK");

        Assert.Equal(UIState.HOME, scene.UI.currentState);
        Assert.True(CardGamelogic.TutorialFinish);
        Assert.Equal(1, finished);
        Assert.Empty(GameServicesManager.ReportedValues);
        // Once the tutorial is finished, a new start skips the prompt and goes home.
        Assert.Equal(UIState.HOME, Fresh.Start().UI.currentState);
    }

    [Fact]
    public void LeavingTheTutorialEarlyFinishesItToo()
    {
        StartTutorial().Do("key H");
        Assert.True(CardGamelogic.TutorialFinish);
    }

    [Fact]
    public void TheTutorialScreensFollowTheirOwnManager()
    {
        SpiderScene scene = StartTutorial();
        // The state-machine exit behaviour is called directly, with no animator, to switch the
        // tutorial UI manager.
        new OnExitChangeTutorialState { newState = UIState.TUTORIAL_MATCH_CARDS }.OnStateExit(null, new AnimatorStateInfo(), 0);
        Assert.Equal(UIState.TUTORIAL_MATCH_CARDS, scene.TutorialUI.currentState);
        Assert.True(scene.TutorialUI.transform.Find("Tutorial-Match-2-Cards").gameObject.activeSelf);
        // The tutorial manager changes state without replacing UIManager.Instance.
        Assert.Same(scene.UI, UIManager.Instance);

        scene.Do("click Button: Next");
        Assert.Equal(UIState.TUTORIAL_IDLE, scene.TutorialUI.currentState);
        Assert.False(scene.TutorialUI.transform.Find("Tutorial-Match-2-Cards").gameObject.activeSelf);
        // Next returns the tutorial manager to idle and hides the panel, while the main UI stays
        // in GAME_TUTORIAL.
        Assert.Equal(UIState.GAME_TUTORIAL, scene.UI.currentState);
    }
}
