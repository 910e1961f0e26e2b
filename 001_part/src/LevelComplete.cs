/*
 * On start, when both textObject and fireworks are set, it places the fireworks, types a localized
 * line, plays sound, runs the hide animation after four seconds and destroys itself a second
 * later.
 */
using UnityEngine;
using System.Collections;

public class LevelComplete : MonoBehaviour {
	public GameObject textObject;
	public AudioClip sound;
	public GameObject fireworks;
	
	IEnumerator Start()
	{
	    if(textObject && fireworks) {
			// This is the camera's forward vector times 8, measured from the world origin rather
			// than from the camera's position.
			fireworks.transform.position = Camera.main.transform.forward * 8.0f;
			string textToPrint = Language.Get("3.1.3");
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
