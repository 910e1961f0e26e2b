/*
 * Shows and hides a menu. ShowMenu first broadcasts "Initialize" with the given URL to the object
 * and its children, then plays the optional show clip, shows text and, after delay seconds, shows
 * buttons. HideMenu hides the buttons, waits 0.3 seconds before the hide clip, and deactivates the
 * object 0.1 seconds later.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerAgeGate : MonoBehaviour
{
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	

	void Start()
	{
		gameObject.SetActive(false);
	}
	
	
	IEnumerator ShowMenu (string urlToOpen)
	{
		gameObject.BroadcastMessage("Initialize", urlToOpen, SendMessageOptions.DontRequireReceiver);
		
		if(showAnimation != string.Empty)
			animation.Play(showAnimation);

		gameObject.BroadcastMessage("ShowText", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(delay);
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}


	
	IEnumerator HideMenu ()
	{
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		
		yield return new WaitForSeconds(0.3f);
		
		if(hideAnimation != string.Empty)
			animation.Play(hideAnimation);

		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
	}
}
