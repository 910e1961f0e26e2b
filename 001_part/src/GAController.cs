using UnityEngine;

/// <summary>
/// Turns the device's gyroscope or accelerometer reading into this object's rotation while a level
/// runs.
/// </summary>
public class GAController : MonoBehaviour
{
    void Start()
    {
        if (SystemInfo.supportsGyroscope)
        {
            Input.gyro.enabled = true;
            Input.gyro.updateInterval = (1.0f / 60.0f);
        }
    }
    
	/// <summary>
	/// Frozen while not running or paused, so the view keeps its last orientation.
	/// </summary>
	void Update()
    {
        if (!Game.Running || Game.Paused)
        {
            return;
        }
        
        // Gyroscope is preferred; accelerometer tilt is the fallback, and mouse drag only in the
        // editor when neither exists.
        if (SystemInfo.supportsGyroscope)
        {
            transform.rotation = GetGyroscopeRotation();
        }
        else if (SystemInfo.supportsAccelerometer)
        {
            transform.rotation = GetAccelerometerRotation();
        }
        else if (Application.isEditor)
        {
            SimulateRotationFromMouse();
        }
	}

    Quaternion GetGyroscopeRotation()
    {
        Quaternion rot = Input.gyro.attitude;
        // Fixed correction applied after the device attitude, turning the gyro frame into the one
        // this object uses.
        rot *= new Quaternion(0.5f, 0.5f, -0.5f, 0.5f);

        return rot;
    }

    Quaternion GetAccelerometerRotation()
    {
        // Can this be optimized? This code assumes the camera
        // is flat with the screen, which might be fine, but would
        // also work properly if the camera is flat with the ground
        // (which would mean the camera views the world from above).

        Vector3 acceleration = Input.acceleration;
        float angleOfYAxisAroundZAxis = RelativeAngleAroundAxis(Vector3.up, -acceleration, Vector3.forward);
        float angleOfYAxisAroundXAxis = RelativeAngleAroundAxis(Vector3.up, -acceleration, Vector3.right);

        // The Z-axis angle goes into the X Euler slot and the X-axis angle into Z; swapping them
        // changes which tilt drives which rotation.
        return Quaternion.Euler(angleOfYAxisAroundZAxis, 0, angleOfYAxisAroundXAxis);
    }

    void  SimulateRotationFromMouse ()
    {
        Vector3 euler = transform.eulerAngles;
        // Zeroing roll first stops mouse pitch and yaw from building up a tilt.
        euler.z = 0.0f;

        transform.eulerAngles = euler;

        float sensitivityX = -2.0f;
        float sensitivityY = 2.0f;

        float sensitivityXDrag = sensitivityX * Input.GetAxis("Mouse X");
        float sensitivityYDrag = sensitivityY * Input.GetAxis("Mouse Y");

        this.transform.Rotate(sensitivityYDrag, 0.0f, 0.0f, Space.Self);
        // Yaw turns about the world axis and pitch about the local axis, keeping the horizon
        // level.
        this.transform.Rotate(0.0f, sensitivityXDrag, 0.0f, Space.World);
    }

    float RelativeAngleAroundAxis(Vector3 v1, Vector3 v2, Vector3 n)
    {
        // Translated from MathsFU Vector.cs
        // http://code.google.com/p/mathfu/

        // Ensure that the plane normal has a magnitude of one and then project both vectors into the
        // plane.
        n.Normalize();
        // Crossing with n twice removes the component along n, leaving each vector's projection
        // onto the plane.
        Vector3 v1ProjectedVector = Vector3.Cross(n, v1);
        Vector3 v1ProjectedOntoPlane = Vector3.Cross(v1ProjectedVector, n);
        Vector3 v2ProjectedVector = Vector3.Cross(n, v2);
        Vector3 v2ProjectedOntoPlane = Vector3.Cross(v2ProjectedVector, n);
        
        // Find the angle between these vectors and determine whether the angle is positive or
        // negative by taking the cross product of both projected vectors and checking the direction
        // of their resulting vector against the normal.
        Vector3 crossProduct = Vector3.Cross(v1ProjectedOntoPlane, v2ProjectedOntoPlane);

        // The cross product lies along n or against it, so its angle to n is 0 or 180; minus 90
        // gives a sign of -1 or +1.
        float angle = Vector3.Angle(crossProduct, n) - 90.0f;
        float outAngleSign = Mathf.Sign(angle);
        
        return Vector3.Angle(v1ProjectedOntoPlane, v2ProjectedOntoPlane) * outAngleSign;
    }
}
