/*
 * Chooses at start whether the main menu shows a cross-promotion panel or the two card buttons,
 * based on server data. When promotion is on, it fills in the app name, wires the button to open
 * the store link, then downloads the promo image and turns it into a sprite. A download error is
 * logged and the image is left unchanged.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.IO;

public class MainMenuXPBehaviour : MonoBehaviour
{
    public Image image;
    Texture2D texture;

    string savedPath;

    public GameObject LeftCardButton;
    public GameObject RightCardButton;

    public GameObject xpMenu;
    public TextMeshProUGUI xpAppName;
    public Button xpAppButton;

    IEnumerator Start()
    {
        if(!ServerDataController.Instance.IsCrossPromoOn())
        {
            Utilities.DebugLog("Cross Promo Off");
            ShowCardsOnMainMenu(false);
            yield break;
        }

        Utilities.DebugLog("Cross Promo On");
        ShowCardsOnMainMenu(true);

        xpAppName.text = ServerDataController.Instance.xpName;
        xpAppButton.onClick.AddListener(OpenXpApp);

        string path = ServerDataController.Instance.xpImageURL;

        WWW www = new WWW(path);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Utilities.DebugLogError("Can't load cross promo image. Error " + www.error);
            yield break;
        }

        // The 2x2 size is only a placeholder; LoadImageIntoTexture resizes the texture to match
        // the downloaded image.
        texture = new Texture2D(2, 2);
        www.LoadImageIntoTexture(texture);
        
        // The sprite spans the whole texture with its pivot at the centre.
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    } 

    void OpenXpApp()
    {
        Application.OpenURL(ServerDataController.Instance.xpStoreURL);
    }


    /// <summary>
    /// The promotion panel and the card buttons are exclusive: each is shown only when the other is
    /// hidden.
    /// </summary>
    void ShowCardsOnMainMenu(bool xpOn)
    {
        xpMenu.SetActive(xpOn);
        LeftCardButton.SetActive(!xpOn);
        RightCardButton.SetActive(!xpOn);
    }
}
