/*
 * Holds app-wide fixed values: save and icon file names, the app title, board counts, tutorial
 * arrow timings, server and ad placement identifiers, aspect-ratio bands, and a theme name with a
 * default.
 */
using UnityEngine;

public static class Constants
{
    public const int pointsXP = 0;

    public const string saveFileName = "Spider_Solitaire_Data.json";
    public const string NotifIconFile = "SpiderIcon.png"; 
    public const string AppTitle = "Spider Solitaire";

    public const int DEAL_DECK = 4;
    public const int NUM_FOUNDATIONS = 8;
    public const int NUM_CARD_COLUMNS = 10;
    public const int FIRST_AVAILABLE_SLOT = 44;

    public const float TUTARROW_CARD0_PAUSE = 0.4f;   // Pause before moving first card
    public const float TUTARROW_CARD1_PAUSE = 0.2f;   // Pause after moving first card and before moving second card
    public const float TUTARROW_MOVETIME = 0.75f;   // Time to move each card

    /// <summary>
    /// URLS
    /// </summary>
    ///
    public const string XP_IN_URL = "http://game-server.example/api.php";
    public const string APP_SECRET_ID = "YOUR_APP_SECRET_ID";

    public const string XP_OUT_URL = "http://game-server.example/api.php?method=getClientVars";

    /// <summary>
    /// ADS ID
    /// </summary>
    public const string BottomBannerPhone = "YOUR_BOTTOM_BANNER_PHONE_AD_UNIT_ID";
    public const string BottomBannerTablet = "YOUR_BOTTOM_BANNER_TABLET_AD_UNIT_ID";
    public const string InterstitialPhone = "YOUR_INTERSTITIAL_PHONE_AD_UNIT_ID";
    public const string InterstitialTablet = "YOUR_INTERSTITIAL_TABLET_AD_UNIT_ID";
    public const string RewardVideoPhone = "YOUR_REWARD_VIDEO_PHONE_AD_UNIT_ID";
    public const string RewardVideoTablet = "YOUR_REWARD_VIDEO_TABLET_AD_UNIT_ID";
    public const string MediumLandscapeTablet = "YOUR_MEDIUM_LANDSCAPE_TABLET_AD_UNIT_ID";
    public const string FaceBook_NativeAD_ID = "YOUR_FACEBOOK_NATIVE_AD_PLACEMENT_ID";

    /// <summary>
    /// Built once at static initialization from the running app's bundle identifier.
    /// </summary>
    public static string storeURL = string.Format("market://details?id={0}", Application.bundleIdentifier);

    /// <summary>
    /// A 4:3 screen gives 4/3 ≈ 1.333, which falls inside this 1.3 to 1.5 band.
    /// </summary>
    public static float aspect43_min = 1.3f;
    public static float aspect43_max = 1.5f;

    /// <summary>
    /// A 3:4 screen gives 0.75, which falls inside this 0.7 to 0.8 band.
    /// </summary>
    public static float aspect34_min = 0.7f;
    public static float aspect34_max = 0.8f;

    /// <summary>
    /// Static and not const, unlike the values above, so it can be reassigned at runtime.
    /// </summary>
    public static string CURRENT_VERSION = "1.0";

    static string m_theme;
    /// <summary>
    /// Reading never returns null or empty: an unset or empty value reads as "Original Theme",
    /// while the backing field keeps whatever was assigned.
    /// </summary>
    public static string Theme
    {
        get
        {
            if (string.IsNullOrEmpty(m_theme))
            {
                return "Original Theme";
            }
            else
            {
                return m_theme;
            }
        }
        set
        {
            m_theme = value;
        }
    }

    /// <summary>
    /// Five fixed lines of text, held in a static array that is not readonly, so its entries can be
    /// replaced at runtime.
    /// </summary>
    public static string[] messages = new string[]
    {
        "Need to relax? How about a game of Spider Solitaire?",
        "It's been a while since you played Spider Solitaire",
        "Spider Solitaire game is ready for you to solve!",
        "Have you mastered Spider Solitaire yet?",
        "Need to take a break? Play Spider Solitaire"
    };
}
