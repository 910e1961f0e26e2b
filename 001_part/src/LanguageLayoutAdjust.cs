/*
 * When a menu opens for the platinum SPECIAL badge in Portuguese, this moves the headline to x
 * -4.71 and to the inspector-set portugalYAdjust height.
 */
using UnityEngine;

public class LanguageLayoutAdjust : MonoBehaviour {

	public float portugalYAdjust;
	public GameObject headlineObject;

	void ShowMenu (string badgeType)
	{
		BadgeLevel level = GameData.GetEarnedLevelForBadge(Badge.SPECIAL);
		LanguageCode alpha = Language.CurrentLanguage();
		if(alpha == LanguageCode.PT && badgeType == "SPECIAL" && level == BadgeLevel.PLATINUM && headlineObject)
		{
			headlineObject.transform.position = new Vector3(-4.71f,portugalYAdjust,0);
		}
	}
}
