/*
 * On leaving its animator state, sends the UI to the tutorial prompt while the tutorial is
 * unfinished, and to the home screen otherwise.
 */
using UnityEngine;

public class GoToTutorialOnExit : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!CardGameFramework.CardGamelogic.TutorialFinish)
        {
            UIManager.Instance.ChangeState(UIState.TUTORIAL_PROMPT);
        }
        else
        {
            UIManager.Instance.ChangeState(UIState.HOME);
        }
    }
}
