/*
 * Shows and hides a button for one ultralink type. ShowButton reads the capture count for the type
 * at index, lights the active or the gray icon, and sends the count as a string to textObject's
 * Type method. Start and HideButton switch the children and the collider off. Every method does
 * nothing unless all three objects are assigned.
 */
using UnityEngine;
using System.Collections;

public class UltralinkButtonController : MonoBehaviour {

    public GameObject activeUltralink;
    public GameObject grayUltralink;
    public GameObject textObject;

	public int index;
	public float showDelay;

	int numberOfUltralinks;
    string textToType;

	void Start () {
        if (activeUltralink && grayUltralink && textObject)
        {
            this.gameObject.collider.enabled = false;
            activeUltralink.SetActive(false);
            grayUltralink.SetActive(false);
            textObject.SetActive(false);
        }
	}

    IEnumerator ShowButton()
    {
        if (activeUltralink && grayUltralink && textObject)
        {
            yield return new WaitForSeconds(showDelay);

			// The count is read after the delay, so captures made during the wait are included.
			numberOfUltralinks = GameData.GetCaptureCountForUltralinkType( (UltralinkType)index );

            this.animation.Play("ShowButtonAnimation");

            if (numberOfUltralinks > 0)
            {
                activeUltralink.SetActive(true);
                grayUltralink.SetActive(false);
                textObject.SetActive(true);
				textToType = "" + numberOfUltralinks;
                textObject.SendMessage("Type", textToType);
            }
            else
            {
                activeUltralink.SetActive(false);
                grayUltralink.SetActive(true);
                textObject.SetActive(true);
				// The gray branch still types the count, so the label shows 0.
				textToType = "" + numberOfUltralinks;
                textObject.SendMessage("Type", textToType);

            }

            // The collider is enabled last, so taps are accepted only once the icon and the text
            // are set.
            this.collider.enabled = true;

        }
    }

    IEnumerator HideButton()
    {
        if (activeUltralink && grayUltralink && textObject)
        {
            // The collider goes off before the hide animation, so the button can't be tapped while
            // it leaves.
            this.collider.enabled = false;
            this.animation.Play("HideButtonAnimation");
            // The 0.2 s wait lets the hide animation play before the children are switched off.
            yield return new WaitForSeconds(0.2f);

            activeUltralink.SetActive(false);
            grayUltralink.SetActive(false);
            textObject.SetActive(false);
        }
    }
}
