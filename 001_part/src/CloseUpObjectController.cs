/*
 * Keeps its object inactive until shown, plays show and hide animations, and deactivates the
 * object 0.1 seconds after hiding begins.
 */
using UnityEngine;
using System.Collections;

public class CloseUpObjectController : MonoBehaviour {
	
	void Start () {
		this.gameObject.SetActive(false);
	}
	
	void ShowButton () {
		this.gameObject.animation.Play("ShowButtonAnimation");
	}
	
	IEnumerator HideButton () {
		this.gameObject.animation.Play("HideButtonAnimation");
		yield return new WaitForSeconds(0.1f);
		this.gameObject.SetActive(false);
	}
}
