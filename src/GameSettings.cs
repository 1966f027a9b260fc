/*
 * Keeps the right-hand layout choice in PlayerPrefs, flips it from a button, and raises
 * OnRightHandSettingChange with the new value on each write.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour
{
    public static event Action<bool> OnRightHandSettingChange;

    public Button RightHandToggle;

    /// <summary>
    /// Kept in PlayerPrefs; right hand unless the player chose otherwise.
    /// </summary>
    public static bool RightHandLayout
    {
        get { return PlayerPrefs.GetInt("RightHandLayout", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("RightHandLayout", value ? 1 : 0);
            // Listeners hear every set, even one that stores the value already there.
            if (OnRightHandSettingChange != null)
            {
                OnRightHandSettingChange(value);
            }
        }
    }

    void Start()
    {
        RightHandToggle.onClick.AddListener(ToggleRightHand);
    }

    void ToggleRightHand()
    {
        RightHandLayout = !RightHandLayout;
    }
}
