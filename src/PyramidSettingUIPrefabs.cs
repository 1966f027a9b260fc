/*
 * Maps the settings UI states to the names of the prefabs shown in each; NONE maps to null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PyramidSettingUIPrefabs
{
	public static Dictionary<UIState, List<string>> m_uiPrefabs = new Dictionary<UIState, List<string>>()
	{
		{UIState.NONE, null},
		{UIState.SETTINGS, new List<string>(){"Panel-Settings", "RestorePurchaseConfirmationUI" }}
	};
}
