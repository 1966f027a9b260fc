/*
 * The main UI table: each state lists the prefabs shown together. Several states share prefabs.
 * For example, DarkBackground appears in NONE, LOADING, HOME and a number of overlay states, and
 * Panel-Game Screen appears in GAME, GAME_SETTINGS and HOME_OVERLAY.
 */
using System.Collections.Generic;
using UnityEngine;

public class PyramidUIPrefabs
{
	/// <summary>
	/// Unlike the settings and tutorial tables, NONE here maps to a list, so even the empty state
	/// shows DarkBackground.
	/// </summary>
	public static Dictionary<UIState, List<string>> m_uiPrefabs = new Dictionary<UIState, List<string>>()
	{
		{UIState.NONE, new List<string>(){"DarkBackground"}},
		{UIState.LOADING, new List<string>(){"DarkBackground", "LoadingImage"}},
		{UIState.HOME, new List<string>(){"DarkBackground", "Panel-Home Screen"}},
		{UIState.SHOW_AD_BEFORE_GAME_SCREEN, new List<string>(){"Panel-Game Screen"}},
		{UIState.GAME, new List<string>(){"Panel-Game Screen", "RewardedVideoPanel", "RewardedVideoNotReadyPanel"}},
		{UIState.GAME_SETTINGS, new List<string>(){"Panel-Game Screen", "DarkBackground"}},
		{UIState.GAME_WIN, new List<string>(){"Panel-Game Win"}},
		{UIState.GAME_LOSE, new List<string>(){"Panel-Game Lose"}},
		{UIState.GAME_INFO, new List<string>(){"Panel-Home Screen", "LoadingImage", "Panel-Info"}},
		{UIState.HOME_OVERLAY, new List<string>(){"Panel-Game Screen", "DarkBackground", "Panel-Home Menu Overlay"}},
		{UIState.BEST_SCORE, new List<string>(){"DarkBackground", "Panel-Achievements"}},
		{UIState.LEADERBOARD, new List<string>(){"DarkBackground", "Panel-LeaderBoards"}},
		{UIState.GAME_RATING, new List<string>(){"AppRatingPanel"}},
		{UIState.GAME_TUTORIAL, new List<string>(){"Panel-Game Screen Tutorial"}},
		{UIState.GAME_WIN_TUTORIAL, new List<string>(){"Panel-Game Win Tutorial"}},
		{UIState.TUTORIAL_PROMPT, new List<string>(){"DarkBackground", "Panel-Home Screen Tutorial"}},
		{UIState.DRAW_CARD_OPTIONS, new List<string>(){"DarkBackground", "DrawCardOptions"}},
		{UIState.DRAW_CARD_OPTIONS_LEADERBOARD, new List<string>(){"DarkBackground", "DrawCardOptionsLeaderBoard"}},
	};
}
