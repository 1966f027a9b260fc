using UnityEngine;

public class GameModeManager : MonoBehaviour
{
    public enum GameMode
    {
        Classic = 0,
        Strategy,
        Tutorial
    }

    public static GameMode currentGameMode = GameMode.Classic;

    /// <summary>
    /// The suit-choice buttons' call: a new classic game with that many suits.
    /// </summary>
    public void StartNewGame(int numberOfSuits)
    {
        SpiderSolitaireLogic.NumberOfSuitsSelected = numberOfSuits;
        currentGameMode = GameMode.Classic;
        UIManager.Instance.ChangeState(UIState.GAME);
    }

    /// <summary>
    /// The tutorial prompt's button.
    /// </summary>
    public void StartTutorial()
    {
        currentGameMode = GameMode.Tutorial;
        UIManager.Instance.ChangeState(UIState.GAME_TUTORIAL);
    }
}
