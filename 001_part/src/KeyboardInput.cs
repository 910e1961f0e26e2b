/*
 * Maps Fire1 press and release to BeginFireTractorBeam and EndFireTractorBeam messages on target,
 * and a Fire2 press to FireTurboBlaster; no message is sent while target is unset.
 */
using UnityEngine;

public class KeyboardInput : MonoBehaviour {
	public GameObject target = null;

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        // GetButtonDown and GetButtonUp are true only on the frame the state changes, so each
        // message goes out once per press or release.
        if (Input.GetButtonDown ("Fire1") && target)
        {
            target.SendMessage("BeginFireTractorBeam", SendMessageOptions.DontRequireReceiver);
		}
        if (Input.GetButtonUp("Fire1") && target)
        {
            target.SendMessage("EndFireTractorBeam", SendMessageOptions.DontRequireReceiver);
        }

        if ( Input.GetButtonDown("Fire2") && target)
        {
            target.SendMessage("FireTurboBlaster", SendMessageOptions.DontRequireReceiver);
        }
	}
}
