/*
 * Hidden on start, this menu plays music and an optional show animation in ShowMenu, then after
 * delay broadcasts ShowButton to itself and its children; HideMenu broadcasts HideButton, plays
 * the optional hide animation and deactivates.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerPostGame : MonoBehaviour {
	public AudioClip muzak;
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu()
	{
		audio.clip = muzak;
		audio.Play();

		// An empty animation name skips the animation but keeps the delay.
		if(showAnimation != string.Empty) animation.Play(showAnimation);

		yield return new WaitForSeconds(delay);

		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator HideMenu()
	{
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.3f);

		if(hideAnimation != string.Empty) animation.Play(hideAnimation);

		yield return new WaitForSeconds(0.1f);

		// Deactivation comes last because it halts any coroutines still running on this object.
		gameObject.SetActive(false);
	}
}
