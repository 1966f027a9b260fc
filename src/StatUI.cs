/*
 * Shows the tracked score, moves and elapsed time in three text fields, refreshing them through
 * the stat tracker's change events while enabled. ConvertToTimeUI is also used by the win panel.
 */
using UnityEngine;
using TMPro;

public class StatUI : MonoBehaviour
{
    public TextMeshProUGUI score;
    public TextMeshProUGUI moves;
    public TextMeshProUGUI time;

    void OnEnable()
    {
        StatTrackingManager.OnGameTimerChanged += UpdateTimeUI;
        StatTrackingManager.OnMovesChanged += UpdateMovesUI;
        StatTrackingManager.OnScoresChanged += UpdateScoreUI;

        // The values are copied once on enable because the events fire only on later changes.
        score.text = StatTrackingManager.PlayerScore.ToString();
        moves.text = StatTrackingManager.PlayerMoves.ToString();
        time.text = ConvertToTimeUI(StatTrackingManager.GameTimer);
    }

    void OnDisable()
    {
        StatTrackingManager.OnGameTimerChanged -= UpdateTimeUI;
        StatTrackingManager.OnMovesChanged -= UpdateMovesUI;
        StatTrackingManager.OnScoresChanged -= UpdateScoreUI;
    }

    void UpdateScoreUI(int value)
    {
        score.text = value.ToString();
    }

    void UpdateMovesUI(int value)
    {
        moves.text = value.ToString();
    }

    void UpdateTimeUI(float value)
    {
        time.text = ConvertToTimeUI(value);
    }

    public static string ConvertToTimeUI(float inputTime)
    {
        // Example: 125.7 seconds shows as 02:05. Minutes are not capped at 59, so 3725 seconds
        // shows as 62:05.
        string minutes = Mathf.Floor(inputTime / 60).ToString("00");
        string seconds = Mathf.Floor(inputTime % 60).ToString("00");

        return minutes + ":" + seconds;

    }
}
