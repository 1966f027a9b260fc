using UnityEngine;

/// <summary>
/// A panel of a UIManager; its exit animation leads to the state set last.
/// </summary>
public class UIPanel : MonoBehaviour
{
    UIState nextUIState;

    public void SetNextUIState(UIState state)
    {
        nextUIState = state;
    }

    /// <summary>
    /// Called by the exit clip's event when the exit is over.
    /// </summary>
    public void OnExitAnimationFinished()
    {
        GetComponentInParent<UIManager>().ChangeState(nextUIState);
    }
}
