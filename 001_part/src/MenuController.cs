/*
 * Shows and hides a menu object through optional animation clips and broadcast messages. ShowMenu
 * plays the show clip, reveals text, then reveals buttons after delay seconds. HideMenu hides the
 * buttons, plays the hide clip 0.3 seconds later and deactivates the object after another 0.1
 * seconds. An empty clip name skips that clip.
 */
using UnityEngine;
using System.Collections;

public class MenuController : MonoBehaviour
{
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	public string showThumbnails = string.Empty;
	public string hideThumbnails = string.Empty;

	void Start()
	{
		gameObject.SetActive(false);
	}

	
	IEnumerator ShowMenu ()
	{
		if(showAnimation != string.Empty)
		   animation.Play(showAnimation);
		
		gameObject.BroadcastMessage("ShowText", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(delay);
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	
	void ShowThumbnails ()
	{
		if(showThumbnails != string.Empty)
			animation.Play(showThumbnails);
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
	
	
	void HideThumbnails ()
	{
		if(hideThumbnails != string.Empty)
			animation.Play(hideThumbnails);
	}
}
