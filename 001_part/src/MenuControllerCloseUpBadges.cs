/*
 * Shows a close-up of one badge. From a badge type name it looks up the earned level and builds
 * localization keys of the form 4.1.4.TYPE.LEVEL to type the description and headline. After delay
 * seconds it shows the matching badge sprite and the buttons, and on mobile it logs a custom
 * analytics event. HideMenu reverses this in two 0.2-second steps and deactivates the object. Both
 * coroutines do nothing unless all three object references are set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuControllerCloseUpBadges : MonoBehaviour
{
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	private string textToPrint = string.Empty;
	
	public GameObject textHeadline;
	public GameObject textDescription;
	public GameObject badgeObject;

	/// <summary>
	/// An unrecognised badgeType matches no case and leaves this at its previous value.
	/// </summary>
	private BadgeLevel tempLevel;

	void Start()
	{
		gameObject.SetActive(false);
	}
	
	
	IEnumerator ShowMenu (string badgeType)
	{
		//if we have all the proper references
		if(textHeadline && textDescription && badgeObject)
		{
			string badgeLevel = string.Empty;
			switch(badgeType)
			{
			      case "LEVEL":
				      tempLevel = GameData.GetEarnedLevelForBadge(Badge.LEVEL);
				      break;
				  case "ULTRALINK":
				      tempLevel = GameData.GetEarnedLevelForBadge(Badge.ULTRALINK);
				      break;
				  case "TIMECRUNCH":
				      tempLevel = GameData.GetEarnedLevelForBadge(Badge.TIMECRUNCH);
				      break;
				  case "RARE":
				      tempLevel = GameData.GetEarnedLevelForBadge(Badge.RARE);
				      break;
				  case "SPECIAL":
				      tempLevel = GameData.GetEarnedLevelForBadge(Badge.SPECIAL);
				      break;
				  case "TRANSPORT":
				      tempLevel = GameData.GetEarnedLevelForBadge(Badge.TRANSPORT);
				      break;
			}
			
			// A level not listed here leaves badgeLevel empty, so the keys and the sprite name end
			// with a bare dot or underscore.
			switch(tempLevel)
			{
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
			
			
			//4.1.4.RARE.PLATINUM  
			//print description first
			string descriptionString = "4.1.4." + badgeType + "." + badgeLevel;
			textToPrint = Language.Get(descriptionString);
			// RequireReceiver makes Unity log an error if the target has no Type handler.
			textDescription.SendMessage("Type", textToPrint, SendMessageOptions.RequireReceiver);
			
			//4.1.4.RARE.PLATINUM.H  
			//print headline second
			descriptionString += ".H";
			textToPrint =  Language.Get(descriptionString);
            textToPrint = textToPrint + " ^c0dff ";
            // Appending S after .H gives the second key, for example 4.1.4.RARE.PLATINUM.HS, whose
            // text follows the marker string on the same headline.
            descriptionString += "S";
			textToPrint = textToPrint + Language.Get(descriptionString);
			textHeadline.SendMessage("Type", textToPrint, SendMessageOptions.RequireReceiver);
			
			if(showAnimation != string.Empty)
				animation.Play(showAnimation);

			yield return new WaitForSeconds(delay);
			// For example Badge_RARE_PLATINUM; this name is both the sprite displayed and the
			// analytics event name.
			string spriteName = "Badge_" + badgeType + "_" + badgeLevel;

			badgeObject.SendMessage("DisplayBadge", spriteName, SendMessageOptions.RequireReceiver);

			gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
			
			//KONTAGENT Analytics
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Dictionary<string, string> param = createParams("UserActions", "Containment Zone", spriteName, "");
				KontagentBinding.customEvent(spriteName, param);
			}
		}
	}
	
	IEnumerator HideMenu ()
	{
		if(textHeadline && textDescription && badgeObject)
		{
			gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(0.2f);
			
			if(hideAnimation != string.Empty)
				animation.Play(hideAnimation);

			yield return new WaitForSeconds(0.2f);
			gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Packs the four values under the keys st1, st2, st3 and l, the layout passed to customEvent
	/// here.
	/// </summary>
	Dictionary<string, string> createParams(string st1, string st2, string st3, string l)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("st1", st1);
		param.Add("st2", st2);
		param.Add("st3", st3);
		param.Add("l", l);
		
		return param;
	}
}
