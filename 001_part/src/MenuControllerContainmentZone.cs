/*
 * Drives a panel that can be shown whole or only its thumbnails, using clip names set in the
 * Inspector. ShowMenu and ShowThumbnails both ask the transport button to set its state and show,
 * then play their clip. ShowMenu also waits delay before broadcasting ShowButton. HideMenu hides
 * the buttons, plays its clip and deactivates the panel, while HideThumbnails only plays a clip.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerContainmentZone : MonoBehaviour {
	
	public GameObject transportButton;
	
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	public string showThumbnails = string.Empty;
	public string hideThumbnails = string.Empty;

	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu() {
		
		// If we have a transport button
		if(transportButton) {
			transportButton.SendMessage("SetStateAndShow", SendMessageOptions.DontRequireReceiver);
		}
		
		// Animation
		if(showAnimation != string.Empty) {
			animation.Play(showAnimation);
		}
		
		yield return new WaitForSeconds(delay);
		
		// Add-on: Display buttons after X amount of delay
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	void ShowThumbnails() {
		
		// If we have a transport button
		if(transportButton) {
			transportButton.SendMessage("SetStateAndShow", SendMessageOptions.DontRequireReceiver);
		}
		
		// Animation
		if(showThumbnails != string.Empty) {
			animation.Play(showThumbnails);
		}
	}
	
	IEnumerator HideMenu() {
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		// The 0.3 s and 0.1 s waits add up to 0.4 s between HideButton and deactivation.
		yield return new WaitForSeconds(0.3f);
		
		if(hideAnimation != string.Empty) {
			animation.Play(hideAnimation);
		}
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
	}
	
	void HideThumbnails() {
		if(hideThumbnails != string.Empty) {
			animation.Play(hideThumbnails);
		}
	}
}
