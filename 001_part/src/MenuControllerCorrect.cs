/*
 * Shows one question object chosen by a number given as a string. Every question is deactivated,
 * then the chosen one is activated and told to show its text and buttons, and the panel clip
 * plays. HideMenu hides the buttons, plays the hide clip and deactivates the panel after 0.4 s in
 * all.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerCorrect : MonoBehaviour {
	
	public GameObject[] questions;
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	void ShowMenu(string questionString) {
		// The number is 1-based, so "2" selects questions[1]; int.Parse throws on text that is not
		// a whole number.
		int showThisQuestion = int.Parse(questionString);
		
		for(int a=0; a<questions.Length; a++) {
			if(questions[a]) {
				questions[a].SetActive(false);
			}
		}
		
		if(questions[showThisQuestion-1]) {
			questions[showThisQuestion-1].SetActive(true);
			questions[showThisQuestion-1].BroadcastMessage("ShowText", SendMessageOptions.DontRequireReceiver);
			questions[showThisQuestion-1].BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
		}
		
		if(showAnimation != string.Empty) {
			animation.Play(showAnimation);
		}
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
