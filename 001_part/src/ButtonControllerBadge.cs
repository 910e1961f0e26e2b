/*
 * Badge icon that, when shown, looks up how far the player has earned the badge named by badgeType
 * and swaps to the sprite named Badge_<type>_<level>. It then reveals itself after showDelay and
 * becomes clickable. Start hides it. Hiding disables the collider, plays the hide animation and
 * turns off the renderer after 0.2 s.
 */
using UnityEngine;
using System.Collections;

public class ButtonControllerBadge : MonoBehaviour {
	
	/// <summary>
	/// Matched against LEVEL, ULTRALINK, TIMECRUNCH, SPECIAL, RARE and TRANSPORT, and also used
	/// verbatim in the sprite name.
	/// </summary>
	public string badgeType;
	
	public float showDelay;
	
	private BadgeLevel tempLevel;
	
	private tk2dSprite sprite;
	
	void Awake(){
		
		sprite = GetComponent<tk2dSprite>();
		
	}
	
	void Start(){
		renderer.enabled = false;
		collider.enabled = false;
	}
	
	IEnumerator ShowButton(){
		
		string badgeLevel = "NONE";
		
		// An unmatched badgeType leaves tempLevel at whatever it held before, so the sprite name
		// then uses the previous lookup's level.
		switch(badgeType){
		case "LEVEL":
			tempLevel = GameData.GetEarnedLevelForBadge(Badge.LEVEL);
			break;
		case "ULTRALINK":
			tempLevel = GameData.GetEarnedLevelForBadge(Badge.ULTRALINK);
			break;
		case "TIMECRUNCH":
			tempLevel = GameData.GetEarnedLevelForBadge(Badge.TIMECRUNCH);
			break;
		case "SPECIAL":
			tempLevel = GameData.GetEarnedLevelForBadge(Badge.SPECIAL);
			break;
		case "RARE":
			tempLevel = GameData.GetEarnedLevelForBadge(Badge.RARE);
			break;
		case "TRANSPORT":
			tempLevel = GameData.GetEarnedLevelForBadge(Badge.TRANSPORT);
			break;
		}
		
		switch(tempLevel){
		case BadgeLevel.NONE:
			badgeLevel = "NONE";
			break;
		case BadgeLevel.BRONZE:
			badgeLevel = "BRONZE";
			break;
		case BadgeLevel.SILVER:
			badgeLevel = "SILVER";
			break;
		case BadgeLevel.GOLD:
			badgeLevel = "GOLD";
			break;
		case BadgeLevel.DIAMOND:
			badgeLevel = "DIAMOND";
			break;
		case BadgeLevel.PLATINUM:
			badgeLevel = "PLATINUM";
			break;
		}
		
		// For example, RARE earned at GOLD gives "Badge_RARE_GOLD". The sprite is set before the
		// delay, so the right art is in place when the renderer turns on.
		int randomId = sprite.GetSpriteIdByName("Badge_"+badgeType+"_"+badgeLevel);
		sprite.SetSprite(randomId);
		
		yield return new WaitForSeconds(showDelay);
		
		gameObject.renderer.enabled = true;
		animation.Play("ShowButtonAnimation");
		
		// The collider is enabled in the same frame the show animation starts, with no further
		// wait.
		collider.enabled = true;
	}
	
	IEnumerator HideButton(){
		
		collider.enabled = false;
		animation.Play("HideButtonAnimation");
	
		yield return new WaitForSeconds(0.2f);
		
		gameObject.renderer.enabled = false;
		
	}
	
}
