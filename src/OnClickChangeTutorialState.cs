/*
 * A click switches the tutorial UI manager to the state set in the inspector. The manager
 * reference is static and shared: it is registered by the manager's own Init, or found in the
 * scene on the first click if none was registered.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnClickChangeTutorialState : MonoBehaviour, IPointerClickHandler
{
	public UIState newState;
	static TutorialUIManager m_TutorialUIManager;
	
	public static void RegisterTutorialManager(TutorialUIManager m)
	{
		m_TutorialUIManager = m;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (m_TutorialUIManager == null)
		{
			m_TutorialUIManager = FindObjectOfType<TutorialUIManager>();
		}
		m_TutorialUIManager.ChangeState(newState, null);
	}
}
