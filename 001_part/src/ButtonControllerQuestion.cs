/*
 * Question-select button combining three states. An answered question shows a check mark, animated
 * the first time it appears. A question whose localized go-live date has not passed shows a lock
 * and stays unclickable. The label is revealed and sent ShowText in a timed stagger. Answer status
 * comes from GameData and the unlock time from the Language table, both keyed by index.
 */
using UnityEngine;
using System.Collections;

public class ButtonControllerQuestion : MonoBehaviour {
	
	public GameObject buttonObject;
	
	public GameObject textObject;
	
	public GameObject correctObject;
	
	public GameObject lockedObject;
	
	public float showDelay;
	
	/// <summary>
	/// One-based question number: GameData is queried with index-1, while the Language key uses
	/// index itself.
	/// </summary>
	public int index;
	
	private bool alreadyCorrect;
	
	private System.DateTime target;
	private bool unlocked;
	
	void Start(){
		if(buttonObject && textObject && correctObject){
			
			InitButton();
			
			// Recording an already answered question here means its check mark appears without
			// CorrectAnimation when the button is next shown.
			bool correct = GameData.GetStatusForQuestion(index-1);
			
			if(correct){
				alreadyCorrect = true;
			}	
			
		}
		
	}	
	
	void InitializeCLock(){
		string deadline = Language.Get("5.0.2.Q"+index+".Live");
		
		Debug.Log(deadline);
		
		// The deadline is parsed with the current culture. If parsing fails, unlocked keeps its
		// previous value, which starts as false, so the button stays locked.
		if (System.DateTime.TryParse(deadline, out target)){
			System.DateTime now = System.DateTime.Now;
			var ts = target - now;
			
			// A target at or before now unlocks the question; a future target locks it.
			if(ts.TotalSeconds <= 0){
				unlocked = true;
				Debug.Log("Unlock!");
			}else{
				unlocked = false;
				Debug.Log("Not ready!");
			}
		}

	}
	
	void InitButton(){
		if(buttonObject && textObject && correctObject && lockedObject){
			
			buttonObject.transform.localScale = new Vector3(1, 0, 1);
			buttonObject.collider.enabled = false;
			buttonObject.renderer.enabled = false;
			textObject.renderer.enabled = false;
			correctObject.renderer.enabled = false;
			lockedObject.renderer.enabled = false;
			
		}
	}
	
	IEnumerator ShowButton(){
		if(buttonObject && textObject && correctObject && lockedObject){
			
			// The clock is checked before the delay, so a deadline that passes during showDelay is
			// picked up only on the next show.
			InitializeCLock();
			
			yield return new WaitForSeconds(showDelay);
			
			bool correct = GameData.GetStatusForQuestion(index-1);
			if(correct){
				correctObject.renderer.enabled = true;
				// The animation plays only on the change to answered during this component's life;
				// later shows display the mark without it.
				if(!alreadyCorrect){
					correctObject.animation.Play("CorrectAnimation");
					alreadyCorrect = true;
				}
			}else{
				correctObject.renderer.enabled = false;
			}
			
			buttonObject.renderer.enabled = true;
			
			if(unlocked){
				lockedObject.renderer.enabled = false;
			}else{
				lockedObject.renderer.enabled = true;
			}
			
			buttonObject.animation.Play("ShowButtonAnimation");
			
			yield return new WaitForSeconds(0.1f);
			
			textObject.renderer.enabled = true;
			// This SendMessage uses the default option, which requires textObject to have a
			// ShowText receiver; HideButton likewise needs HideText.
			textObject.SendMessage("ShowText");
			
			yield return new WaitForSeconds(0.3f);
			
			// Locked buttons appear but never get an enabled collider.
			if(unlocked){
				buttonObject.collider.enabled = true;
			}
		}
	}
	
	IEnumerator HideButton(){
		if(buttonObject && textObject && correctObject){
			
			buttonObject.collider.enabled = false;
			textObject.SendMessage("HideText");
			
			yield return new WaitForSeconds(0.1f);
			
			buttonObject.animation.Play("HideButtonAnimation");
			
			yield return new WaitForSeconds(0.2f);
			
			InitButton();
		}
	}
	
}
