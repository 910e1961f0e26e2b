/*
 * Runs a plain show and hide sequence for a panel. Showing plays the optional show clip and
 * broadcasts ShowButton after delay. Hiding broadcasts HideButton, plays the optional hide clip
 * and deactivates the panel.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerMain : MonoBehaviour {
	
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu() {
		
		// Animation
		if(showAnimation != string.Empty) {
			animation.Play(showAnimation);
		}
		
		yield return new WaitForSeconds(delay);
		
		// Add-on: Display buttons after X amount of delay
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator HideMenu() {
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.3f);
		
		if(hideAnimation != string.Empty) {
			animation.Play(hideAnimation);
		}
		yield return new WaitForSeconds(0.1f);
		// Deactivating the object also stops coroutines running on it, so this must stay the last
		// step.
		gameObject.SetActive(false);
	}
}
