using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one prompt at a time, made from the prompt prefab of that name.
/// </summary>
public class UIPromptController : MonoBehaviour
{
    public static UIPromptController Instance;

    public GameObject[] promptPrefabs;
    UIPromptBehaviour currentPrompt;

    void Awake()
    {
        Instance = this;
    }

    public UIPromptBehaviour ShowPrompt(string prefabName, string text, Action onOk, Action onClose)
    {
        DestroyCurrentPrompt();
        GameObject prefab = promptPrefabs.First(p => p.name == prefabName);
        currentPrompt = Instantiate(prefab, transform).GetComponent<UIPromptBehaviour>();
        currentPrompt.Show(text, onOk, onClose);
        return currentPrompt;
    }

    /// <summary>
    /// Plays the prompt's exit; it raises OnFinishedExitAnimationEvent when the exit is over.
    /// </summary>
    public void ClosePrompt()
    {
        if (currentPrompt != null)
        {
            currentPrompt.Close();
            currentPrompt = null;
        }
    }

    /// <summary>
    /// Removes the prompt at once, without its exit.
    /// </summary>
    public void DestroyCurrentPrompt()
    {
        if (currentPrompt != null)
        {
            Destroy(currentPrompt.gameObject);
            currentPrompt = null;
        }
    }
}

public class UIPromptBehaviour : MonoBehaviour
{
    public event Action OnFinishedExitAnimationEvent;

    public TextMeshProUGUI text;
    public Button okButton;
    public Button closeButton;
    public float exitTime = 0.3f;

    public void Show(string message, Action onOk, Action onClose)
    {
        text.text = message;
        okButton.onClick.AddListener(() => onOk());
        closeButton.onClick.AddListener(() => onClose());
    }

    public void Close()
    {
        StartCoroutine(ExitSequence());
    }

    IEnumerator ExitSequence()
    {
        yield return new WaitForSeconds(exitTime);
        if (OnFinishedExitAnimationEvent != null)
        {
            OnFinishedExitAnimationEvent();
        }
        Destroy(gameObject);
    }
}
