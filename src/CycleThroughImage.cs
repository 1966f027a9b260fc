using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one button from a set at a time and labels it with its image's sprite name. Each click
/// hides all the buttons and shows the next one, wrapping to the first after the last.
/// </summary>
public class CycleThroughImage : MonoBehaviour {

    public Button[] backgroundImage;
    int currentIndex = 0;
    public Text name;

    /// <summary>
    /// Needs at least one button, since index 0 is read straight away.
    /// </summary>
    void Start () 
    {
		foreach(Button button in backgroundImage)
        {
            button.onClick.AddListener(EnableNextOne);
            button.gameObject.SetActive(false);
        }

        name.text = backgroundImage[currentIndex].gameObject.GetComponent<Image>().sprite.name;
        backgroundImage[currentIndex].gameObject.SetActive(true);
	}

    void EnableNextOne()
    {
        Utilities.DebugLog("click");
        foreach (Button button in backgroundImage)
        {
			button.gameObject.SetActive(false);
        }

        currentIndex++;
        // With three buttons, index 2 advances to 3, which wraps back to 0.
        if(currentIndex >= backgroundImage.Length)
        {
            currentIndex = 0;
        }

        name.text = backgroundImage[currentIndex].gameObject.GetComponent<Image>().sprite.name;
        backgroundImage[currentIndex].gameObject.SetActive(true);
    }
}
