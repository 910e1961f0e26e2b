/*
 * Shows a tk2d sprite chosen by name and plays a show animation, keeping the renderer hidden until
 * then and again after hiding.
 */
using UnityEngine;
using System.Collections;

public class CloseUpBadgeController : MonoBehaviour {
	private tk2dSprite sprite;
	
	void Awake () {
		sprite = this.GetComponent<tk2dSprite>();
	}
	
	void Start () {
		this.renderer.enabled = false;
	}

	void DisplayBadge (string spriteName) {
		int spriteID = sprite.GetSpriteIdByName(spriteName);
		sprite.SetSprite(spriteID);
		this.renderer.enabled = true;
		this.gameObject.animation.Play("ShowButtonAnimation");
	}

	IEnumerator HideButton () {
		this.gameObject.animation.Play("HideButtonAnimation");
		// Turns the renderer off 0.1 seconds after the hide animation starts.
		yield return new WaitForSeconds(0.1f);
		this.renderer.enabled = false;
	}
}
