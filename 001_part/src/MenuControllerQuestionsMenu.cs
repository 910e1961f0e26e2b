/*
 * Shows a panel with no animation. Children are told to show their text at once and their buttons
 * after delay. Hiding tells them to hide their buttons and deactivates the panel 0.3 s later.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerQuestionsMenu : MonoBehaviour {
	
	public float delay = 0.3f;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu() {
		gameObject.BroadcastMessage("ShowText", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(delay);
		
		// Add-on: Display buttons after X amount of delay
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator HideMenu() {
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.3f);
		gameObject.SetActive(false);
	}
}
