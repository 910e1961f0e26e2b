/*
 * Level-select button that labels itself with its level number and, when shown, styles itself by
 * the player's progress. Reachable levels get a blue hexagon, white text and an enabled collider.
 * Levels further ahead stay gray with black text and cannot be clicked. Hiding plays an animation
 * and then collapses the button back to its hidden state.
 */
using UnityEngine;
using System.Collections;

public class ButtonControlerLevel : MonoBehaviour {
	
	public GameObject buttonObject;
	
	public GameObject textObject;
	
	public float showDelay;
	
	public int buttonLevel;
	
	private tk2dSprite sprite;
	private tk2dTextMesh textMesh;	
	
	void Awake(){
		
		// If either object is unassigned, sprite and textMesh stay null; ShowButton repeats the
		// same check, so it never touches them.
		if(buttonObject && textObject){
			
			sprite = buttonObject.GetComponent<tk2dSprite>();
			textMesh = textObject.GetComponent<tk2dTextMesh>();
			// Two characters fit level numbers up to 99.
			textMesh.maxChars = 2;
			
			textMesh.text = "" + buttonLevel;
			textMesh.Commit();
			
			InitButton();
		}
	}
	
	void InitButton(){
		if(buttonObject && textObject){
			
			// A Y scale of 0 gives the show animation a flat starting pose, and the disabled
			// collider keeps the hidden button from taking clicks.
			buttonObject.transform.localScale = new Vector3(1, 0, 1);
			buttonObject.collider.enabled = false;
			buttonObject.renderer.enabled = false;
			textObject.renderer.enabled = false;
		
		}
	}
	
	IEnumerator ShowButton(){
		if(buttonObject && textObject){
			
			yield return new WaitForSeconds(showDelay);
			
			int currentLevel = GameData.CurrentLevelProgress;
			// A level is open when it is at most one past the current progress: with progress 3,
			// level 4 is blue and clickable while level 5 is gray.
			if(buttonLevel > currentLevel + 1){
				int randomId = sprite.GetSpriteIdByName("Hexagon Gray");
				sprite.SetSprite(randomId);	
				textMesh.color = Color.black;
			}else{
				int randomId = sprite.GetSpriteIdByName("Hexagon Blue");
				sprite.SetSprite(randomId);				
				textMesh.color = Color.white;
			}
			
			buttonObject.renderer.enabled = true;
			buttonObject.animation.Play("ShowButtonAnimation");
			
			yield return new WaitForSeconds(0.3f);
			textObject.renderer.enabled = true;
			
			// This is the same test as the sprite choice, so only blue buttons become clickable,
			// and only after the text appears.
			if(buttonLevel <= currentLevel + 1){
				buttonObject.collider.enabled = true;
			}
		}
	}
	
	IEnumerator HideButton(){
		if(buttonObject && textObject){
			
			buttonObject.collider.enabled = false;
			buttonObject.animation.Play("HideButtonAnimation");
			
			// Waits for the hide animation before the scale and renderers are reset.
			yield return new WaitForSeconds(0.2f);
			
			InitButton();
		}
	}
	
}
