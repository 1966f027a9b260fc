/*
 * Tracks the screen's orientation and split-screen shape for the UI. At startup the camera aspect
 * decides the initial CurrentScreenOrientation and the window's share of the display sets
 * CurrentSplitAspect. Each frame, Update watches Screen.orientation for a switch between the
 * portrait and landscape families. After a 0.2 second wait it publishes Portrait or LandscapeLeft
 * through OnChangeOrientation. Which orientations the device may autorotate to is refreshed at
 * startup and on every resume, using AndroidRotationLockUtil.
 */
using System.Collections;
using UnityEngine;
using System;




public class OrientationController : MonoBehaviour
{

#region VARS

    /// <summary>
    /// NONE means the window fills the display. The other values are set from the window's share of
    /// the display in CheckForSplitScreen.
    /// </summary>
    public enum SplitAspect { NONE, WIDE, HALFSCREEN, THIN, PORTRAITWIDE, PORTRAITTHIN }


    ScreenOrientation currentOrientation;
    ScreenOrientation previousOrientation;

    Coroutine changeOrientationCoroutine;


    public static event Action<ScreenOrientation> OnChangeOrientation;

    /// <summary>
    /// Static so other components can read it without a reference. It only ever holds Portrait or
    /// LandscapeLeft, whichever concrete orientation the device is in.
    /// </summary>
    public static ScreenOrientation CurrentScreenOrientation;
    public static SplitAspect CurrentSplitAspect;

    public ScreenOrientation DebugCurrentOrientation;

    /// <summary>
    /// While true, Update skips detection and ChangeOrientation exits at once. It is set only for
    /// the duration of a ChangeOrientation run started with a true flag.
    /// </summary>
    bool SplitScreen;


    bool allowRotation;


#endregion


#region UNITY_EVENTS

    private void Awake()
    {

        // Runs first so that allowRotation is already set before the first Update.
        CheckAndroidRotation();


        // Records the starting orientation as the baseline for Update before switching Unity to
        // AutoRotation.
        previousOrientation = currentOrientation = Screen.orientation;
        Screen.orientation = ScreenOrientation.AutoRotation;


        float aspectRatio = Camera.main.aspect;

        // Example: a 1920x1080 view has aspect about 1.78, which is landscape. An aspect of
        // exactly 1 counts as portrait.
        if (aspectRatio > 1) {
            CurrentScreenOrientation = ScreenOrientation.LandscapeLeft;
        }
        else {
            CurrentScreenOrientation = ScreenOrientation.Portrait;
        }

        CheckForSplitScreen();

        Utilities.DebugLog("Start screen orientation: " + CurrentScreenOrientation);
    }

    // Update is called once per frame
    void Update()
    {

        // Without autorotation permission, orientation changes are not tracked at all.
        if (!allowRotation || SplitScreen) {
            return;
        }


        currentOrientation = Screen.orientation;

        // Only a change between families counts. LandscapeLeft to LandscapeRight neither fires nor
        // updates previousOrientation.
        if (previousOrientation == ScreenOrientation.LandscapeLeft || previousOrientation == ScreenOrientation.LandscapeRight) {
         
            if ((currentOrientation == ScreenOrientation.Portrait || currentOrientation == ScreenOrientation.PortraitUpsideDown)) {
                previousOrientation = currentOrientation;

                // Restarting the coroutine debounces quick flips: a change pending within its 0.2
                // second wait is cancelled and replaced.
                if (changeOrientationCoroutine != null) {
                    StopCoroutine(changeOrientationCoroutine);
                }
                // Both portrait variants are reported as Portrait, and both landscape variants as
                // LandscapeLeft.
                changeOrientationCoroutine = StartCoroutine(ChangeOrientation(ScreenOrientation.Portrait));
            }
        }
        else if (previousOrientation == ScreenOrientation.Portrait || previousOrientation == ScreenOrientation.PortraitUpsideDown) {
       
            if (currentOrientation == ScreenOrientation.LandscapeLeft || currentOrientation == ScreenOrientation.LandscapeRight) {
                previousOrientation = currentOrientation;

                if (changeOrientationCoroutine != null) {
                    StopCoroutine(changeOrientationCoroutine);
                }
                changeOrientationCoroutine = StartCoroutine(ChangeOrientation(ScreenOrientation.LandscapeLeft));
            }
        }

    }

#endregion


#region COROUTINES

    IEnumerator ChangeOrientation(ScreenOrientation newOrientation, bool _splitScreen = false)
    {
        if (SplitScreen) {
            yield break;
        }
        SplitScreen = _splitScreen;

        Utilities.DebugLog("waiting");
        //if notice there is a change, it will wait for a fraction of second, just to make sure that Screen.orientation is complete rotated to the new orientation
        yield return new WaitForSeconds(0.2f);

        // The static value is set before listeners run, so handlers that read
        // CurrentScreenOrientation see the new value.
        CurrentScreenOrientation = newOrientation;

        if (OnChangeOrientation != null) {
            OnChangeOrientation(newOrientation);
        }

        // Cleared so Update does not try to stop a coroutine that has already finished.
        changeOrientationCoroutine = null; 

        if (_splitScreen) {
            SplitScreen = false;
        }
    }

  

#endregion

    void OnApplicationPause(bool pauseStat)
    {
        // Re-reads the rotation setting on resume, because it may have changed while the app was
        // in the background.
        if (!pauseStat) {
            CheckAndroidRotation();
        }
    }



#region SPLIT_SCREEN

    /// <summary>
    /// The window's shape against the whole display: beside other apps by its share of the width,
    /// above or below them by its share of the height.
    /// </summary>
    void CheckForSplitScreen()
    {
        Resolution display = Screen.currentResolution;
        // Equal or larger in both dimensions means the window is not split.
        if (Screen.width >= display.width && Screen.height >= display.height) {
            CurrentSplitAspect = SplitAspect.NONE;
        }
        else if (display.width > display.height) {
            // Example on a 2400x1080 display: a width of 1200 gives a share of 0.5, which is
            // HALFSCREEN (0.45 to 0.55 counts). A width of 1600 gives 0.67, which is WIDE. A width
            // of 800 gives 0.33, which is THIN.
            float share = (float)Screen.width / display.width;
            CurrentSplitAspect = Mathf.Abs(share - 0.5f) <= 0.05f ? SplitAspect.HALFSCREEN : share > 0.5f ? SplitAspect.WIDE : SplitAspect.THIN;
        }
        else {
            // On a portrait display, a height share above 0.5 maps to PORTRAITTHIN, and 0.5 or
            // less maps to PORTRAITWIDE.
            CurrentSplitAspect = (float)Screen.height / display.height > 0.5f ? SplitAspect.PORTRAITTHIN : SplitAspect.PORTRAITWIDE;
        }
    }

#endregion


#region ANDROID

    //prevents the device from being flipped around and re-render
    void CheckAndroidRotation()
    {
        allowRotation = AndroidRotationLockUtil.AllowAutorotation();

        // Portrait is always allowed. Upside-down and both landscapes follow the system autorotate
        // setting.
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = allowRotation;
        Screen.autorotateToLandscapeLeft = allowRotation;
        Screen.autorotateToLandscapeRight = allowRotation;
    }

#endregion

  

}
