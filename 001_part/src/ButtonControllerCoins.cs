/*
 * Switches between two button variants using the TRANSPORT badge: with no level earned the
 * inactive variant is activated, otherwise the active one. The object's own animation plays the
 * show or hide transition.
 */
using UnityEngine;

public class ButtonControllerCoins : MonoBehaviour {
	
	public GameObject inactiveButton;
	
	public GameObject activeButton;
	
	void Start(){
	}
	
	void InitButton(){
		
		// Both variants are deactivated, so neither is visible until ShowButton picks one.
		activeButton.SetActive(false);
		inactiveButton.SetActive(false);
		
	}
	
	void ShowButton(){
		Debug.Log("Visible");
		BadgeLevel level = GameData.GetEarnedLevelForBadge(Badge.TRANSPORT);
		
		if(level == BadgeLevel.NONE){
			activeButton.SetActive(false);
			inactiveButton.SetActive(true);
		}else{
			inactiveButton.SetActive(false);
			activeButton.SetActive(true);
		}
		
		animation.Play("ShowButtonAnimation");
	}
	
	void HideButton(){
		
		animation.Play("HideButtonAnimation");
		
	}
	
}
