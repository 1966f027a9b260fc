// Stand-in for the ad glue: it shows the rewarded video through the ad stand-in when the player is
// out of undos and grants them again when the video has finished. Built with src/ (it calls the
// game's UndoController and CardGamelogic).
using GoogleMobileAds.Api;
using UnityEngine;

public class AdController : MonoBehaviour
{
    public AdManager adManager;

    static bool adsRemoved;

    /// <summary>False here unless play/'s --server or a test sets it: offline there is no ad network.</summary>
    public static bool hasInternet;

    public static bool ShowAd { get { return !adsRemoved; } }

    static AdController()
    {
        IAPController.OnFinishPurchasedRemoveAd += () => adsRemoved = true;
    }

    void OnEnable()
    {
        UndoController.OnOutOfUndoPress += ShowRewardedVideo;
        AdManager.OnAdFinished += OnAdFinished;
    }

    void OnDisable()
    {
        UndoController.OnOutOfUndoPress -= ShowRewardedVideo;
        AdManager.OnAdFinished -= OnAdFinished;
    }

    void ShowRewardedVideo()
    {
        adManager.OpenAdWindow(AdManager.AdType.Video);
    }

    void OnAdFinished(AdManager.AdType type)
    {
        if (type == AdManager.AdType.Video)
        {
            CardGamelogic.UndoCount = CardGamelogic.UNDO_COUNT;
        }
    }
}
