/*
 * A click stores the chosen next UI state on the panel and then fires the panel's exit animation
 * trigger, so the panel already holds its target state when the exit animation starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnClickTriggerExitAnimation : MonoBehaviour, IPointerClickHandler
{
	public UIPanel myPanel;
	public UIState ChangeToState;


	public void OnPointerClick (PointerEventData eventData)
	{
		if (myPanel == null)
		{
			Utilities.DebugLogError("Missing UIPanel on " + name);
			return;
		}
		myPanel.SetNextUIState(ChangeToState);
		Animator anim = myPanel.GetComponent<Animator>();
		if (anim != null)
		{
			anim.SetTrigger(AnimationHashID.TriggerExitAnimation);
		}
	}
}
