/*
 * On start, types a localized line into textObject, plays sound, runs the hide animation after
 * four seconds, then destroys itself a second later.
 */
using UnityEngine;
using System.Collections;
public class GameOver : MonoBehaviour {
	public GameObject textObject;
	public AudioClip sound;
	
	IEnumerator Start()
	{
	    // Without a textObject, nothing plays and the object is never destroyed.
	    if(textObject) {
			string textToPrint = Language.Get("3.1.4");
			textObject.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);

			audio.clip = sound;
			audio.Play();
			yield return new WaitForSeconds(4.0f);
			animation.Play("HideButtonAnimation");
			yield return new WaitForSeconds(1.0f);
			Destroy(gameObject);
		}		
	}
}
