/*
 * Maps each tutorial UI state to the names of the prefabs shown for it, and TutorialUIManager
 * loads it as its prefab table. NONE, TUTORIAL_IDLE and END_TUTORIAL map to null and have no
 * prefab list of their own. The unprefixed states come first and the classic tutorial states
 * second, each with a single prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class PyramidTutorialUIPrefabs
{
	/// <summary>
	/// The dictionary is static, and TutorialUIManager assigns this same instance, so any change
	/// made to it is seen by every reader.
	/// </summary>
	public static Dictionary<UIState, List<string>> m_uiPrefabs = new Dictionary<UIState, List<string>>()
	{
		{UIState.NONE, null},
		{UIState.TUTORIAL_MATCH_CARDS, new List<string>(){"Tutorial-Match-2-Cards"}},
		{UIState.TUTORIAL_SELECT_KING, new List<string>(){"Tutorial-Select-King"}},
		{UIState.TUTORIAL_DRAW_CARD, new List<string>(){"Tutorial-Draw-Card"}},
		{UIState.TUTORIAL_FINISH_GAME, new List<string>(){"Tutorial-Finish-Game"}},
		{UIState.TUTORIAL_IDLE, null},
		{UIState.END_TUTORIAL, null},

		// Classic Tutorial
		{UIState.CLASSIC_TUTORIAL_START, new List<string>(){"ClassicTutorial-Start"}},
		{UIState.CLASSIC_TUTORIAL_KING, new List<string>(){"ClassicTutorial-King"}},
		{UIState.CLASSIC_TUTORIAL_JACK, new List<string>(){"ClassicTutorial-Jack"}},
		{UIState.CLASSIC_TUTORIAL_7, new List<string>(){"ClassicTutorial-7"}},
		{UIState.CLASSIC_TUTORIAL_ACE, new List<string>(){"ClassicTutorial-Ace"}},
		{UIState.CLASSIC_TUTORIAL_2, new List<string>(){"ClassicTutorial-2"}},
		{UIState.CLASSIC_TUTORIAL_PLAY, new List<string>(){"ClassicTutorial-Play"}},
		{UIState.CLASSIC_TUTORIAL_DRAW, new List<string>(){"ClassicTutorial-Draw"}},
		{UIState.CLASSIC_TUTORIAL_10, new List<string>(){"ClassicTutorial-10"}},
		{UIState.CLASSIC_END_TUTORIAL, new List<string>(){"ClassicTutorial-End"}}
	};
}
