/*
 * A UIManager that uses the tutorial prefab table and, in Init, registers itself with the three
 * components that look it up statically.
 */
using UnityEngine;

public class TutorialUIManager : UIManager
{

	public UIState PreviousMainUIState;

	protected override void LoadUIPrefabData()
	{
		Utilities.DebugLog("set ui prefab in setting manager");
		m_uiPrefabs = PyramidTutorialUIPrefabs.m_uiPrefabs;
	}
	
	protected override void Init()
	{
		OnExitChangeTutorialState.RegisterTutorialUIManager(this);
		OnClickChangeTutorialState.RegisterTutorialManager(this);
		SpiderTutorialLogic.RegisterTutorialUIManager(this);
	}
}
