/*
 * After a short wait, it shows the localized level label with the current level ID, hides it after
 * 2.5 seconds and destroys itself, and if no level is current it is destroyed at once.
 */
using UnityEngine;
using System.Collections;
public class StartLevel : MonoBehaviour {
	public GameObject textObject;
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.1f);

		if(Game.Level != null) {
		    // If a level is current but textObject is unset, the object is never destroyed.
		    if(textObject) {
				string textToPrint = Language.Get("3.1.1");
				int currentLevel = Game.Level.ID;
				textToPrint += " " + currentLevel;
				textObject.SendMessage("Type", textToPrint);
				yield return new WaitForSeconds(2.5f);
				textObject.animation.Play("HideButtonAnimation");
				yield return new WaitForSeconds(0.5f);
				Destroy(gameObject);
			}
		} else {
			Destroy(gameObject);
		}
	}
}
