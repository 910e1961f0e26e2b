/*
 * Pages through groups of level buttons, with one group active at index currentGroup, which starts
 * at 0. Right and Left hide the current group's buttons, wait 0.2 s, switch to the next or
 * previous group and show its buttons.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerLevels : MonoBehaviour {
	
	public GameObject[] levelGroups = new GameObject[4];
	private int currentGroup;
	
	// Use this for initialization
	void Start () {
		for(int a=0; a<levelGroups.Length; a++) {
			levelGroups[a].SetActive(false);
		}
		
		levelGroups[currentGroup].SetActive(true);
	}
	
	IEnumerator Right() {
		// Without DontRequireReceiver, BroadcastMessage logs an error if no child handles
		// HideButton.
		levelGroups[currentGroup].BroadcastMessage("HideButton");
		yield return new WaitForSeconds(0.2f);
		levelGroups[currentGroup].SetActive(false);
		currentGroup++;
		levelGroups[currentGroup].SetActive(true);
		levelGroups[currentGroup].BroadcastMessage("ShowButton");
		Debug.Log("Changed to: " + currentGroup);
	}
	
	IEnumerator Left() {
		levelGroups[currentGroup].BroadcastMessage("HideButton");
		yield return new WaitForSeconds(0.2f);
		levelGroups[currentGroup].SetActive(false);
		currentGroup--;
		levelGroups[currentGroup].SetActive(true);
		levelGroups[currentGroup].BroadcastMessage("ShowButton");
		Debug.Log("Changed to: " + currentGroup);
	}
}
