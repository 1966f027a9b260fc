using UnityEngine;

/// <summary>
/// Applies ScaleOnThin only when the split aspect is PORTRAITTHIN; otherwise it restores the scale
/// taken on enable.
/// </summary>
public class ScaleUIOnSplitChange : MonoBehaviour
{

    //put it on background object. this will scale the background images on split layout


    public float ScaleOnThin;
    Vector3 ScaleOnOther;


    void OnEnable()
    {
        OrientationController.OnChangeOrientation += ScaleUI;

        ScaleOnOther = transform.localScale;

        ScaleUI(OrientationController.CurrentScreenOrientation); //gives you a base value on enable
    }

    void OnDisable()
    {
        OrientationController.OnChangeOrientation -= ScaleUI;
    }

    void ScaleUI(ScreenOrientation newOrientation)
    {
        // The orientation argument is ignored; only CurrentSplitAspect decides the scale.
        if (OrientationController.CurrentSplitAspect == OrientationController.SplitAspect.PORTRAITTHIN) {
            transform.localScale = Vector3.one * ScaleOnThin;
        }
        else {
            transform.localScale = ScaleOnOther;
        }
    }

}
