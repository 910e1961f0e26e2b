/*
 * TurnOffButton disables this object's collider and sends messageOnPause to target when one is
 * set, and ActivateButton re-enables the collider.
 */
using UnityEngine;

public class InactivateButtonOnPause : MonoBehaviour {
    public GameObject target = null;
    public string messageOnPause = string.Empty;

	void ActivateButton ()
	{
        collider.enabled = true;
	}

	void TurnOffButton ()
	{
        collider.enabled = false;
        if (target) {
            target.SendMessage(messageOnPause, SendMessageOptions.DontRequireReceiver);
        }
	}
}
