/*
 * Each press of the chosen key switches UIManager to the chosen UI state.
 */
using UnityEngine;

public class DebugUIAnimation : MonoBehaviour {

    public KeyCode keyChangeUIState;
    public UIState stateToChange;

	void Update () {
		if(Input.GetKeyDown(keyChangeUIState))
        {
            UIManager.Instance.ChangeState(stateToChange);
        }
    }
}
