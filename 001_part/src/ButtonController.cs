/*
 * Generic menu button that reveals and hides a button object and its label in a fixed stagger. The
 * button animates in after showDelay, the label follows 0.1 s later, and clicks are accepted 0.3 s
 * after that. Hiding runs the sequence in reverse and returns to the collapsed state.
 */
using UnityEngine;
using System.Collections;

public class ButtonController : MonoBehaviour {
	
	public GameObject buttonObject;
	
	public GameObject textObject;
	
	public float showDelay;
	
	void Awake(){
		InitButton();
	}
	
	void InitButton(){
		if(buttonObject && textObject){
			
			buttonObject.transform.localScale = new Vector3(1, 0, 1);
			buttonObject.collider.enabled = false;
			buttonObject.renderer.enabled = false;
			textObject.renderer.enabled = false;
		
		}
	}
	
	IEnumerator ShowButton(){
		if(buttonObject && textObject){
			
			// Resetting to hidden before the delay makes a repeated ShowButton replay the reveal,
			// rather than leaving the button clickable during the wait.
			buttonObject.collider.enabled = false;
			
			buttonObject.renderer.enabled = false;
			textObject.renderer.enabled = false;		
			
			yield return new WaitForSeconds(showDelay);
			
			buttonObject.renderer.enabled = true;
			buttonObject.animation.Play("ShowButtonAnimation");
			
			yield return new WaitForSeconds(0.1f);
			
			textObject.renderer.enabled = true;
			// DontRequireReceiver lets the label be a plain renderer with no ShowText handler.
			textObject.SendMessage("ShowText", SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(0.3f);
			
			buttonObject.collider.enabled = true;
		}
	}
	
	IEnumerator HideButton(){
		if(buttonObject && textObject){
			
			// The collider goes off first, so no click lands while the button animates away.
			buttonObject.collider.enabled = false;
			textObject.SendMessage("HideText", SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(0.1f);
			
			buttonObject.animation.Play("HideButtonAnimation");
			
			yield return new WaitForSeconds(0.2f);
			
			InitButton();
		}
	}
	
}
