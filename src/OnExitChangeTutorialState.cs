using UnityEngine;

/// <summary>
/// Sends the tutorial UI manager to newState when the animator state exits.
/// </summary>
public class OnExitChangeTutorialState : StateMachineBehaviour
{
    public UIState newState;

    static TutorialUIManager m_TutorialUIManager;

    public static void RegisterTutorialUIManager(TutorialUIManager m)
    {
        m_TutorialUIManager = m;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_TutorialUIManager.ChangeState(newState, null);
    }
}
