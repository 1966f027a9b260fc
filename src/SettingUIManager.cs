/*
 * A UIManager driven by the settings prefab table, with no extra initialisation.
 */
using UnityEngine;

public class SettingUIManager : UIManager
{
    public UIState UIStateBeforeSetting;

	protected override void LoadUIPrefabData()
	{
		Utilities.DebugLog("set ui prefab in setting manager");
		m_uiPrefabs = PyramidSettingUIPrefabs.m_uiPrefabs;
	}
	
	protected override void Init()
	{
	}
}
