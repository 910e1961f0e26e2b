/*
 * Switches between two child pages so that one is active at a time, with Awake starting on the
 * ultralinks page. Each switch hides the current page's buttons, waits 0.2 s, swaps the active
 * page and shows the new page's buttons. Badges also receive the stored text, and ultralinks
 * receive SetStateAndShow.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerSubPages : MonoBehaviour {
	
	public GameObject ultralinks;
	public GameObject badges;
	
	private int currentGroup;
	private string ultralinksText = string.Empty;
	private string badgesText = string.Empty;
	
	void Awake() {
		if(badges && ultralinks) {
			// Loaded once in Awake, which runs before Start, so the text is ready for later
			// switches; it stays empty if either page is unset.
			badgesText = Language.Get("4.0.4");
			badges.SetActive(false);
			ultralinks.SetActive(true);
		}
	}
	
	void Start () {
	}
	
	IEnumerator SwitchToBadges() {
		if(badges && ultralinks) {
			ultralinks.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(0.2f);
			ultralinks.SetActive(false);
			badges.SetActive(true);	
			badges.BroadcastMessage("Type", badgesText, SendMessageOptions.DontRequireReceiver);
			badges.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	IEnumerator SwitchToUltralinks() {
		badges.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.2f);
		badges.SetActive(false);
		ultralinks.SetActive(true);
		ultralinks.BroadcastMessage("SetStateAndShow", SendMessageOptions.DontRequireReceiver);
		ultralinks.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
}
