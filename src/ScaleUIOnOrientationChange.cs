using UnityEngine;

/// <summary>
/// Switches between a uniform landscape scale and the scale the object had when it was enabled.
/// </summary>
public class ScaleUIOnOrientationChange : MonoBehaviour
{

    public float ScaleOnLandScape; //base scale -- landscape is bigger than mobile. Hence the bigger scale 
                                   //in another words, phone is smaller, hence the smaller scale
    Vector3 ScaleOnPortrait;


    void OnEnable()
    {
        OrientationController.OnChangeOrientation += ScaleUI;

        // The scale taken on enable becomes the portrait scale, so the object must be enabled
        // while in portrait scale.
        ScaleOnPortrait = transform.localScale;

        ScaleUI(OrientationController.CurrentScreenOrientation); //gives you a base value on enable
    }

    void OnDisable()
    {
        OrientationController.OnChangeOrientation -= ScaleUI;

    }

    void ScaleUI(ScreenOrientation newOrientation)
    {
        // Only LandscapeLeft and Portrait are checked, because the controller reports no other
        // values.
        if (newOrientation == ScreenOrientation.LandscapeLeft) {
            transform.localScale = Vector3.one * ScaleOnLandScape;
        }
        else if (newOrientation == ScreenOrientation.Portrait) {
            transform.localScale = ScaleOnPortrait;
        }
    }

}
