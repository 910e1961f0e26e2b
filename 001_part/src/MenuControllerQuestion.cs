/*
 * Works like MenuControllerCorrect, but takes the question number as an int and waits delay before
 * showing buttons. Every question is deactivated, the chosen one is activated, the show clip plays
 * and the chosen question is told to show its text.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerQuestion : MonoBehaviour {
	
	public GameObject[] questions;
	
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu(int showThisQuestion) {
		
		for(int a=0; a<questions.Length; a++) {
			if(questions[a]) {
				questions[a].SetActive(false);
			}
		}
		
		// showThisQuestion is 1-based, so 1 selects questions[0].
		if(questions[showThisQuestion-1]) {
			questions[showThisQuestion-1].SetActive(true);
		}
		
		// Animation
		if(showAnimation != string.Empty) {
			animation.Play(showAnimation);
		}
		
		questions[showThisQuestion-1].BroadcastMessage("ShowText", SendMessageOptions.DontRequireReceiver);
		
		// After delay, the buttons of the whole panel are shown, not only those of the chosen
		// question.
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
		gameObject.SetActive(false);
	}
}
