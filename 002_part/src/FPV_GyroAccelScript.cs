/*
 * Sets this object's rotation every frame from the gyroscope, the accelerometer or the mouse, then
 * moves two arrow objects to show the resulting pitch and roll. Update picks one source: the mouse
 * in the editor, the gyroscope on devices that have one, and the accelerometer otherwise. Both
 * sensor readers remap the device reading, add yawOffset, and then tilt by a pitch correction that
 * grows with the tilt angle. Their results are blended in with Slerp. Start must run first so that
 * the gyroscope is enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class FPV_GyroAccelScript : MonoBehaviour
{
    /// <summary>
    /// Degrees. Both sensor readers use it in their pitch curve, and SetForwardLookingDirection and
    /// AddPitchOffsetToGyroscope change it.
    /// </summary>
    public float pitchOffset = -30f;
    public float yawOffset = 0.0f;

    /// <summary>
    /// Used each frame as the Slerp t: 1 snaps to the sensor, and 0.5 closes half of the remaining
    /// angle per frame.
    /// </summary>
    public float gyroSmoothFactor = 0.5f; //value between 0-1
    public float accelerometerSmoothFactor = 0.2f; //value between 0-1, used for smoothing Accelerometer input values		

    public float mouseSensitivity = 1.0f;

    //whether or not to invert the vertical mouse movement control
    public bool invertMouseAxis = false;
    /// <summary>
    /// Both arrows must be assigned, since Update moves them on every running frame.
    /// </summary>
    public GameObject verticalArrow;
    public GameObject horizontalArrow;

    private float previousAngleY = 0.0f;
    private float gyroDriftCompensation = 0.0f;
    private UnityScript.Lang.Array deltaAngleYArray = new UnityScript.Lang.Array();
    private float tempValue;

    public void Start()
    {

        if (SystemInfo.supportsGyroscope)
        {
            Input.gyro.enabled = true;
            // 0.0167 s is about 60 samples per second.
            Input.gyro.updateInterval = 0.0167f;
        }
    }

    public void Update()
    {
        if (!GameState.Running || GameState.Paused) return;

        if (Application.isEditor)
        {
            MouseUpdate();

        }

        if (!Application.isEditor && SystemInfo.supportsGyroscope)
        {
            Quaternion deviceQRotation;

            deviceQRotation = ReadGyroscopeRotation();
            transform.rotation = Quaternion.Slerp(transform.rotation, deviceQRotation, gyroSmoothFactor);
        }
        if (!Application.isEditor && !SystemInfo.supportsGyroscope)
        {
            Quaternion deviceQuatRotation;
            deviceQuatRotation = ReadAccelerometerRotation();
            transform.rotation = Quaternion.Slerp(transform.rotation, deviceQuatRotation, accelerometerSmoothFactor);
        }


        // eulerAngles gives 0..360, so values over 180 are folded to signed angles; for example,
        // 350 becomes -10.
        tempValue = transform.rotation.eulerAngles.x;
        if (tempValue > 180) tempValue -= 360;

        // Maps pitch to height: -30 gives 0, 0 gives 0.5, and 30 gives 1.
        float smoothVA = tempValue / 60 + 0.5f;

        Vector3 v = verticalArrow.transform.position;
        v.y = smoothVA;
        verticalArrow.transform.position = v;

        tempValue = transform.rotation.eulerAngles.z;
        if (tempValue > 180) tempValue -= 360;
        // Roll of 20 degrees gives x = 0.5.
        float smoothHA = tempValue / 40;
        Vector3 h = horizontalArrow.transform.position;
        h.x = smoothHA;
        horizontalArrow.transform.position = h;


    }

    public Quaternion ReadGyroscopeRotation()
    {
        Quaternion quatMap = Input.gyro.attitude;

        //Swap X&Y Axis
        Quaternion tempQuat = new Quaternion(0.5f, 0.5f, -0.5f, 0.5f);
        quatMap = tempQuat * quatMap;

        //Invert Z axis
        Quaternion zInvertedQuat = new Quaternion(0, 0, 1, 0);
        quatMap = quatMap * zInvertedQuat;


        //apply yaw offset
        Quaternion YawOffsetQuat = Quaternion.AngleAxis(yawOffset, Vector3.up);
        quatMap = YawOffsetQuat * quatMap;

        // fpAngle is the angle of the mapped forward vector from world up: 0 is straight up and 90
        // is level. fpAxis is the horizontal axis about which the correction tilts it.
        var fp = quatMap * Vector3.forward;
        var fpAxis = Vector3.Cross(Vector3.up, fp);
        var fpAngle = Vector3.Angle(Vector3.up, fp);
        float CurveStrength = default;
        float angleCompensation = default;
        // With pitchOffset -30, the split falls at 120 degrees. At 0 the sine is 0, so there is no
        // correction. At 120 it is sin(pi/2) = 1, so the full offset applies. At 90 it is
        // sin(3pi/8) ≈ 0.924, squared ≈ 0.854, which gives CurveStrength ≈ -25.6.
        if (fpAngle <= (90f - pitchOffset))
        {
            angleCompensation = Mathf.Sin(Mathf.PI * (0.017453292f * (fpAngle)) / (Mathf.PI - (0.034906585f * pitchOffset)));
            CurveStrength = pitchOffset * angleCompensation * angleCompensation;
        }
        else
        {
            angleCompensation = Mathf.Sin((0.0548311355f * ((fpAngle) + 2f * pitchOffset)) / (Mathf.PI + (0.034906585f * pitchOffset)));
            CurveStrength = pitchOffset * angleCompensation * angleCompensation;
        }


        var cf = Quaternion.AngleAxis(CurveStrength, fpAxis);

        // Multiplying on the left applies the correction in world axes, after the remap and the
        // yaw.
        quatMap = cf * quatMap;

        return quatMap;

    }
    public Quaternion ReadAccelerometerRotation()
    {
        Quaternion quatMap;
        quatMap = new Quaternion();

        Vector3 niceAccellerometerVector;
        niceAccellerometerVector = new Vector3();

        niceAccellerometerVector.x = Input.acceleration.x; //X, LEFT/RIGHT
        niceAccellerometerVector.y = Input.acceleration.y; //Y, UP/DOWN
        niceAccellerometerVector.z = -Input.acceleration.z; //Z, BACK/FORWARD

        //Convert realtive angles
        var fp = niceAccellerometerVector;
        // Signed tilt of the negated acceleration from up: roll about forward and pitch about
        // right. These become the Euler x and z below, with yaw left at 0.
        var fPvectorToCompare1 = relativeAngleAroundAxis(Vector3.up, -fp, Vector3.forward);
        var fPvectorToCompare2 = relativeAngleAroundAxis(Vector3.up, -fp, Vector3.right);


        quatMap = Quaternion.Euler(fPvectorToCompare2, 0, fPvectorToCompare1);

        //apply yaw offset
        Quaternion YawOffsetQuat = Quaternion.AngleAxis(yawOffset, Vector3.up);
        quatMap = YawOffsetQuat * quatMap;

        //PITCH OFFSET
        //the code below this line is responsible for applying the pitch offset in such a way that it starts off weak and them gets stronger as the device is tilted past 90 degrees, essentially flipping the forward vector over.
        //apply pitch offset
        var fpf = quatMap * Vector3.forward;
        var fpfAxis = Vector3.Cross(Vector3.up, fpf);
        var fpfAngle = Vector3.Angle(Vector3.up, fpf);

        float pitchStrength_2 = default;
        float angleCompensation_2 = default;

        // Same curve as in ReadGyroscopeRotation, applied to the accelerometer result.
        if (fpfAngle <= (90f - pitchOffset))
        {
            angleCompensation_2 = Mathf.Sin(Mathf.PI * (0.017453292f * (fpfAngle)) / (Mathf.PI - (0.034906585f * pitchOffset)));
            pitchStrength_2 = pitchOffset * angleCompensation_2 * angleCompensation_2;
        }
        else
        {
            angleCompensation_2 = Mathf.Sin((0.0548311355f * ((fpfAngle) + 2f * pitchOffset)) / (Mathf.PI + (0.034906585f * pitchOffset)));
            pitchStrength_2 = pitchOffset * angleCompensation_2 * angleCompensation_2;
        }


        var cf = Quaternion.AngleAxis(pitchStrength_2, fpfAxis);
        quatMap = cf * quatMap;
        return quatMap;
    }
    public void MouseUpdate()
    {
        // Removes any roll left from earlier frames, so the mouse path keeps the horizon level.
        var _newrot = transform.rotation;
        var v = _newrot.eulerAngles;
        v.z = 0;
        _newrot.eulerAngles = v;
        transform.rotation = _newrot;

        float _inputSensitivity = -4.0f * mouseSensitivity;
        float _mouseUpDown = (invertMouseAxis ? -4.0f : 4.0f) * mouseSensitivity;
        float _userInputHorizontal, _userInputUpDown;

        _userInputHorizontal = _inputSensitivity * Input.GetAxis("Mouse X");
        _userInputUpDown = _mouseUpDown * Input.GetAxis("Mouse Y");

        // Pitch is in local space and yaw is about world up. Doing it this way keeps the two mouse
        // axes from adding roll.
        transform.Rotate(_userInputUpDown, 0.0f, 0.0f, Space.Self);
        transform.Rotate(0.0f, _userInputHorizontal, 0.0f, Space.World);

    }

    //the purpose of this is so that we can stick to just the left tilt and forward tilt.  it projects whatever vector we give it onto the x plane and then reads the forward tilt.
    public float relativeAngleAroundAxis(Vector3 v1, Vector3 v2, Vector3 n)
    {
        Vector3 pr1 = new Vector3();
        Vector3 pr2 = new Vector3();
        Vector3 pr3 = new Vector3();
        // n is normalized so that the double cross products below return each vector's component
        // perpendicular to n.
        n.Normalize();
        pr1 = Vector3.Cross(n, v1);

        //project onto the remaining forward plane.
        pr2 = Vector3.Cross(pr1, n);
        pr1 = Vector3.Cross(n, v2);

        //project onto the remaining forward plane.
        pr3 = Vector3.Cross(pr1, n);
        // This cross product lies along n or against it, which tells which way pr2 turns to reach
        // pr3.
        pr1 = Vector3.Cross(pr2, pr3);

        // The angle to n is 0 when the cross product points along n (sign -1) and 180 when it
        // points against n (sign +1). The unsigned angle between the projections takes that sign.
        var vecAngleInt = Vector3.Angle(pr1, n) - 90f;
        float powerInt = Mathf.Sign(vecAngleInt);
        var intVal = Vector3.Angle(pr2, pr3) * powerInt;

        return intVal;
    }

    public void AddYawOffsetToGyroscope(float yawToAdd)
    {
        // Offsets add up and take effect on the next sensor read.
        yawOffset += yawToAdd;
    }
    public void AddPitchOffsetToGyroscope(float PitchToAdd)
    {
        pitchOffset += PitchToAdd;
    }
    public void SetForwardLookingDirection(Vector3 dir)
    {
        // A zero vector is ignored, so both offsets stay unchanged.
        if (dir.sqrMagnitude != 0)
        {

            // Signed angle between dir and world forward, both projected onto the horizontal
            // plane.
            yawOffset = relativeAngleAroundAxis(dir, Vector3.forward, Vector3.up);
            // Elevation of dir: a level direction gives 0 and straight up gives 90.
            pitchOffset = 90f - Vector3.Angle(dir, Vector3.up);
        }
    }
}
