using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows, for each UI state, the panels (its children, by name) that its table names for it and
/// hides the others.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    public static event Action<UIState> OnChangeUIStateEvent;

    public UIState currentState = UIState.NONE;
    public UIState startState = UIState.LOADING;

    protected Dictionary<UIState, List<string>> m_uiPrefabs;

    void Awake()
    {
        LoadUIPrefabData();
        Init();
    }

    protected virtual void Init()
    {
        Instance = this;
    }

    protected virtual void LoadUIPrefabData()
    {
        m_uiPrefabs = PyramidUIPrefabs.m_uiPrefabs;
    }

    /// <summary>
    /// A start with a saved game goes straight back to it.
    /// </summary>
    void Start()
    {
        if (Instance == this && PlayerStateController.HasSavedData)
        {
            GameModeManager.currentGameMode = PlayerStateController.GetSaveGameMode();
            ChangeState(UIState.GAME);
            return;
        }
        ChangeState(startState);
    }

    public void ChangeState(UIState newState, Action onChanged = null)
    {
        List<string> shown;
        if (!m_uiPrefabs.TryGetValue(newState, out shown) || shown == null)
        {
            shown = new List<string>();
        }

        HashSet<string> panels = new HashSet<string>();
        foreach (List<string> names in m_uiPrefabs.Values)
        {
            if (names != null)
            {
                panels.UnionWith(names);
            }
        }
        foreach (Transform child in transform)
        {
            if (panels.Contains(child.name) && !shown.Contains(child.name))
            {
                child.gameObject.SetActive(false);
            }
        }

        currentState = newState;
        foreach (string panelName in shown)
        {
            Transform panel = transform.Find(panelName);
            if (panel == null)
            {
                Utilities.DebugLogError("Missing panel " + panelName);
                continue;
            }
            panel.gameObject.SetActive(true);
        }

        if (Instance == this && OnChangeUIStateEvent != null)
        {
            OnChangeUIStateEvent(newState);
        }
        if (onChanged != null)
        {
            onChanged();
        }
    }
}
