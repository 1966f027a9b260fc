/*
 * Plays the auto-complete button's show and hide animations and keeps them matched to the screen
 * orientation. While enabled, it registers itself with SpiderSolitaireLogic and subscribes to the
 * restart and orientation events, and it undoes all three on disable.
 * TriggerAutoCompleteButtonAnimation sets the on flag once. While the flag is on, orientation
 * changes replay the matching trigger. A restart plays the off trigger and clears the flag.
 */
using CardGameFramework;
using UnityEngine;
using UnityEngine.UI;

public class AutoCompleteController : MonoBehaviour 
{
    public Button AutoCompleteButton;
    public Animator animator;

    /// <summary>
    /// Set only by TriggerAutoCompleteButtonAnimation and cleared on restart, so repeated show
    /// requests are ignored.
    /// </summary>
    bool isAutoCompleteOn;

    void OnEnable()
    {
        SpiderSolitaireLogic.autoCompleteController = this;
        CardGamelogic.RestartGameEvent += CardGamelogic_RestartGameEvent;

        OrientationController.OnChangeOrientation += ChangeAutoCompleteLayout;
    }

    void OnDisable()
    {
        SpiderSolitaireLogic.autoCompleteController = null;
        CardGamelogic.RestartGameEvent -= CardGamelogic_RestartGameEvent;

        OrientationController.OnChangeOrientation -= ChangeAutoCompleteLayout;
    }

    void ChangeAutoCompleteLayout(ScreenOrientation orientation)
    {
        if (!isAutoCompleteOn) return;

        // Only LandscapeLeft selects the landscape trigger; every other value, including
        // LandscapeRight, gets the portrait one.
        if(orientation == ScreenOrientation.LandscapeLeft)
        {
			animator.SetTrigger(AnimationHashID.TriggerAutoCompleteLandscape);

        } else
        {
            animator.SetTrigger(AnimationHashID.TriggerAutoCompletePortrait);
        }
    }

    void CardGamelogic_RestartGameEvent(CardGamelogic obj)
    {
        if (isAutoCompleteOn)
        {
            animator.SetTrigger(AnimationHashID.TriggerAutoCompleteOff);
            isAutoCompleteOn = false;
        }
    }

    public void TriggerAutoCompleteButtonAnimation()
    {
		if (isAutoCompleteOn) return;
		isAutoCompleteOn = true;

        // Here the test is reversed: only Portrait selects the portrait trigger, and any other
        // orientation gets the landscape one.
        if (OrientationController.CurrentScreenOrientation == ScreenOrientation.Portrait)
        {
            animator.SetTrigger(AnimationHashID.TriggerAutoCompletePortrait);
        }
        else
        {
            animator.SetTrigger(AnimationHashID.TriggerAutoCompleteLandscape);
        }
    }
}
