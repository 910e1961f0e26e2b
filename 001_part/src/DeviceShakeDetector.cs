/*
 * Raises "DeviceShake" when acceleration departs sharply from a slowly smoothed baseline. The
 * check runs once per Update.
 */
using UnityEngine;

public class DeviceShakeDetector : MonoBehaviour
{
    static float AccelerometerUpdateInterval = 1.0f / 60.0f;

    static float LowPassKernelWidthInSeconds = 1.0f;

    static float ShakeThreshold = 9.0f;

    /// <summary>
    /// With these values the factor is 1/60 ≈ 0.0167, so each frame the baseline moves about 1.7%
    /// of the way to the new reading.
    /// </summary>
    static float LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;

    Vector3 mLowPassValue;

    Vector3 mAcceleration;

    Vector3 mDeltaAcceleration;

    void Start()
    {
        mLowPassValue = PreciseAcceleration();
    }

    void Update()
    {
        mAcceleration = PreciseAcceleration();

        mLowPassValue = Vector3.Slerp(mLowPassValue, mAcceleration, LowPassFilterFactor);
        
        mDeltaAcceleration = mAcceleration - mLowPassValue;

        // The test uses the squared length, so a threshold of 9 means a difference of length 3.
        if (mDeltaAcceleration.sqrMagnitude >= ShakeThreshold)
        {
            // Snapping the baseline to the current reading makes the next frame's difference near
            // zero, so one shake does not fire again on the following frames.
            mLowPassValue = mAcceleration;
            Notification.Emit(this, "DeviceShake");
        }

        // For debugging..
        DebugConsole.Write("Shake Acceleration: " + mDeltaAcceleration);
        DebugConsole.Write("Shake Magnitude:    " + System.Math.Round(mDeltaAcceleration.sqrMagnitude, 2));
    }

    Vector3 PreciseAcceleration()
    {
        // We cannot support accelerationEvents on the editor,
        // So try to do a best effort to provide the same Vector3.
        if (Application.isEditor)
        {
            return Input.acceleration;
        }

        float time = 0.0f;
        Vector3 output = Vector3.zero;

        // Averages events weighted by duration: (1,0,0) for 0.01 s and (3,0,0) for 0.03 s give
        // (2.5,0,0). With no events the result is zero.
        foreach (AccelerationEvent evt in Input.accelerationEvents)
        {
            output += evt.acceleration * evt.deltaTime;
            time += evt.deltaTime;
        }
        
        if (time > 0.0f)
        {
            output *= 1.0f / time;
        }

        return output;
    }

    public Vector3 Acceleration
    {
        get { return mAcceleration; }
    }

    public Vector3 DeltaAcceleration
    {
        get { return mDeltaAcceleration; }
    }

    /// <summary>
    /// Returns the squared length, the same value the threshold test uses.
    /// </summary>
    public float Magnitude
    {
        get { return mDeltaAcceleration.sqrMagnitude; }
    }
}
