/*
 * Fills a close-up panel for one numbered item. It builds localized text keys from the index and
 * sends the texts to the description, the headline and the counter, then plays the optional show
 * clip. After delay it enables the matching entry of objects and broadcasts ShowButton to the
 * children. HideMenu undoes this with fixed waits and ends by deactivating the panel.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerCloseUpUltralinks : MonoBehaviour {
	
	public GameObject textHeadline;
	public GameObject textSub;
	public GameObject textDescription;
	public GameObject ultralinkCounter;
	public GameObject[] objects;
	
	private string textToPrint;
	
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	// Use this for initialization
	void Start () {
		// Start runs only once, so the panel hides itself at load but is not hidden again when it
		// is later reactivated.
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu(int index) {		
		if(textHeadline && textSub && textDescription && ultralinkCounter) {
			// For index 3 the keys become 4.1.4.U3 for the description, then 4.1.4.U3.H and
			// 4.1.4.U3.HS for the two headline parts.
			string key = "4.1.4.U"+index;
			textToPrint = Language.Get(key);
			
			textDescription.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
			
			key += ".H";
			textToPrint = Language.Get(key);
			// Puts one of several marker strings between the two headline parts; an index outside
			// 1 to 16 gets no marker.
			switch(index) {
			case 1:
				textToPrint += " ^c1e0f ";
				break;		
			case 2:
			case 8:
			case 10:
				textToPrint += " ^cfe0f ";
				break;
			case 3:
			case 6:
				textToPrint += " ^cf80f ";
				break;
			case 4:
			case 5:
			case 11:
			case 14:
				textToPrint += " ^cf00f ";
				break;
			case 7:
			case 9:
			case 13:
			case 15:
				textToPrint += " ^cd0ff ";
				break;
			case 12:
			case 16:
				textToPrint += " ^c0dff ";
				break;
			}
			key += "S";
			textToPrint += Language.Get(key);
			
			textHeadline.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
			
			textToPrint = Language.Get("4.1.5") + ": " + GameData.GetCaptureCountForUltralinkType((UltralinkType)index);
			ultralinkCounter.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
			
			// Animation
			if(showAnimation != string.Empty) {
				animation.Play(showAnimation);
			}
			
			yield return new WaitForSeconds(delay);
			
			// The index is 1-based, so index 1 enables objects[0].
			if(objects[index-1]) {
				objects[index-1].SetActive(true);
			}
			
			// Add-on: Display buttons after X amount of delay
			gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	IEnumerator HideMenu() {
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.2f);
		
		if(hideAnimation != string.Empty) {
			animation.Play(hideAnimation);
		}
		yield return new WaitForSeconds(0.2f);
		gameObject.SetActive(false);
	}
}
