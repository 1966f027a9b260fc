/*
 * Raises static tilt events from the gyroscope. The gyro is switched on only while the UI is in
 * the GAME state. Each frame, the unbiased rotation rate about the y axis is scaled by
 * MaxTiltAngle. If the result is above the threshold in either direction, it is sent through
 * OnTiltLeftRight; otherwise OnNonTilt fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TiltDeviceController : MonoBehaviour
{
    public static event Action<float> OnTiltLeftRight;

    public static event Action<float> onTiltUpDown;
    public static event Action OnNonTilt;

    public bool debugUI;

    float tiltLeftRightAmount;
    float tiltUpDownAmount;

    float tiltThresholdNormalize = 0.3f;
    float MaxTiltAngle = 0.75f;

    public static float ReturnSpeed = 1;

    public static float CenterCardsScale = 0.1f;
    public static float BetweenCardScale = 0.5f;
    public static float EdgeCardsScale = 1;



    void Start()
    {

        UIManager.OnChangeUIStateEvent += EnableGyro;
    }

    void OnDestroy()
    {
        UIManager.OnChangeUIStateEvent -= EnableGyro;
    }

    void EnableGyro(UIState newState) {
        if (newState == UIState.GAME) {
            Input.gyro.enabled = true;
        }
        else {
            Input.gyro.enabled = false;
        }
    }

    void ChangeInputMaxTiltAngle(string v)
    {
        MaxTiltAngle = float.Parse(v); 
    }

    void ChangeInputThresholdNormalize(string v)
    {
        tiltThresholdNormalize = float.Parse(v);
    }


    void Update()
    {

        // Example with the defaults: a rate of 0.5 gives 0.375, which is above 0.3, so
        // OnTiltLeftRight fires. A rate of 0.3 gives 0.225, so OnNonTilt fires.
        tiltLeftRightAmount = Input.gyro.rotationRateUnbiased.y * MaxTiltAngle;


        // One of the two events fires on every frame, not only when the tilt state changes.
        if (Mathf.Abs(tiltLeftRightAmount) > tiltThresholdNormalize)
        {
            if (OnTiltLeftRight != null)
            {
                OnTiltLeftRight(tiltLeftRightAmount);
            }
        }
        else if (OnNonTilt != null) {
            OnNonTilt();
        }

    }


}
