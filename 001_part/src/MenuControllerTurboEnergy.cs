/*
 * Plays the show clip and the attached AudioSource at once, with no wait. HideMenu waits 0.3 s,
 * plays the hide clip and deactivates the panel 0.1 s later.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerTurboEnergy : MonoBehaviour {
	
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	void ShowMenu() {
		
		// Animation
		if(showAnimation != string.Empty) {
			animation.Play(showAnimation);
		}
		
		// Needs an AudioSource on this object; audio is the built-in shortcut to it.
		audio.Play();
	}
	
	IEnumerator HideMenu() {
		yield return new WaitForSeconds(0.3f);
		
		if(hideAnimation != string.Empty) {
			animation.Play(hideAnimation);
		}
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
	}
}
