/*
 * On start, types a localized line into textObject, plays the hide animation after 3.5 seconds and
 * destroys this object half a second later.
 */
using UnityEngine;
using System.Collections;
public class StartChallenge : MonoBehaviour {
	public GameObject textObject;
	
	IEnumerator Start()
	{
	    if(textObject) {
			string textToPrint = Language.Get("3.1.2");
			textObject.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(3.5f);
			// The animation plays on textObject, not on this object.
			textObject.animation.Play("HideButtonAnimation");
			yield return new WaitForSeconds(0.5f);
			Destroy(gameObject);
		}		
	}
}
