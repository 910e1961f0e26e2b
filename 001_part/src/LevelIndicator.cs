/*
 * While alive it listens for GameCountDown, and whenever a level is current it types the localized
 * label followed by a space and the level ID, for example the label then " 3".
 */
using UnityEngine;
public class LevelIndicator : MonoBehaviour {
	public GameObject textObject;
	// Use this for initialization
	void Start ()
	{
		Dispatch.Observe("GameCountDown", onCountdown);
	}
	
	void OnDestroy ()
	{
		Dispatch.Remove("GameCountDown", onCountdown);
	}

	public void onCountdown(Notification notification)
	{
		if(Game.Level != null) {
			string textToPrint = Language.Get("3.1.1");
			int currentLevel = Game.Level.ID;
			textToPrint += " " + currentLevel;
			if(textObject) {
				// This send omits DontRequireReceiver, so Unity reports an error if textObject has
				// no Type handler.
				textObject.SendMessage("Type", textToPrint);
			}
		}
	}
}
