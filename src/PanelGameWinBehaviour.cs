/*
 * Runs the win panel's score count-up. On enable it fills in the move and time bonuses, the move
 * count and the elapsed time from the stat tracker, and clears the score. ShowPoints counts the
 * shown score up to the base score. AddBonusPoints then counts it up to the base score plus both
 * bonuses. Each count-up ends by waiting one second and firing the animator's bonus trigger.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using CardGameFramework;
using System.Linq;
using System.Collections.Generic;

public class PanelGameWinBehaviour : MonoBehaviour
{
    public Animator animator;

    int points;
    public float increasePointRate = 0.2f;
    
    int bonusFromMoves;

    int bonusFromTime;

    public TextMeshProUGUI ScoreUI;
    public TextMeshProUGUI MovesUI;
    public TextMeshProUGUI TimerUI;
    public TextMeshProUGUI BonusFromMoveUI;
    public TextMeshProUGUI BonusFromTimeUI;


    void OnEnable()
    {
        bonusFromMoves = StatTrackingManager.GetBonusFromMoves();
        bonusFromTime = StatTrackingManager.GetBonusFromTimer();

        BonusFromMoveUI.text = string.Format("+{0}", bonusFromMoves.ToString());
        BonusFromTimeUI.text = string.Format("+{0}", bonusFromTime.ToString());
        MovesUI.text = StatTrackingManager.PlayerMoves.ToString();
        TimerUI.text = StatUI.ConvertToTimeUI(StatTrackingManager.GameTimer);

        ScoreUI.text = string.Empty;
        // Resetting points here matters because the coroutine counts up from the current value;
        // without it, a reopened panel would start from the last shown total.
        points = 0;
    }

    

    public void ShowPoints()
    {
        StartCoroutine(ShowPointsCoroutine(StatTrackingManager.PlayerScore, 1f));
    }

    public void AddBonusPoints()
    {
        // The bonuses were read once in OnEnable, so they reflect the moves and time at the moment
        // the panel opened, while the base score is read now.
        int bonusPoint = StatTrackingManager.PlayerScore + bonusFromMoves + bonusFromTime;
        StartCoroutine(ShowPointsCoroutine(bonusPoint, 1f));
    }

    /// <summary>
    /// Counts the score up by 1% of the target per frame (at least 1), with the step growing every
    /// 31 frames, and stops at the target; points persists while the panel shows, so the bonus
    /// count continues from the shown score.
    /// </summary>
    IEnumerator ShowPointsCoroutine(int TotalPoints, float timeToWaitBeforeNextAnimation= 0)
    {
        // Example: a target of 1250 gives a step of 12, so the first 31 frames add 12 each and the
        // next 31 add 24; any target below 200 gives a step of 1.
        int pointsToAdd = Mathf.Max(1, (int) (TotalPoints * 0.01f));
        int scaler = 1;
        int frameCount = 0;
        while (points < TotalPoints)
        {
            points = Mathf.Min(points + pointsToAdd * scaler, TotalPoints);
            ScoreUI.text = points.ToString();
            frameCount++;
            if(frameCount > 30)
            {
                frameCount = 0;
                scaler++;
            }

            yield return null;
        }

        yield return new WaitForSeconds(timeToWaitBeforeNextAnimation);
        animator.SetTrigger(AnimationHashID.TriggerCalculateBonusPoint);
    }
}
