/*
 * Keeps a captured-ultralink counter current: on GameCountDown and on each UltralinkCaptured
 * notification it reads the session's capture count, adds "/" and the level maximum when
 * ultralinks do not respawn, and types the result into textObject. OnDestroy unsubscribes both
 * handlers.
 */
using UnityEngine;
public class ScoreIndicator : MonoBehaviour {
	public GameObject textObject;
	private string textToPrint;
	// Use this for initialization
	public void Start ()
	{
		Dispatch.Observe("UltralinkCaptured", onUltralinkCaptured);
		Dispatch.Observe("GameCountDown", onCountdown);
	}
	
	void OnDestroy ()
	{
		Dispatch.Remove("UltralinkCaptured", onUltralinkCaptured);
		Dispatch.Remove("GameCountDown", onCountdown);
	}

	public void onCountdown(Notification notification)
	{
		if(Game.Level != null) {
			int ultralinkCount = Game.Session.UltralinksCaptured;
			// For example, 3 captured of a maximum of 10 gives "3/10", while with respawning on it
			// gives just "3".
			textToPrint = string.Empty + ultralinkCount;
			if(!Game.Level.RespawnUltralinks) {
				int totalUltralinking = Game.Level.MaxUltralinkCount;
				textToPrint += "/" + totalUltralinking;
			}
			if(textObject) {
				textObject.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void onUltralinkCaptured (Notification notification)
	{
		// The notification sender must be an Ultralink, or this cast throws.
		Ultralink ultralink = (Ultralink)notification.Sender;

		int ultralinkCount = Game.Session.UltralinksCaptured;
		textToPrint = string.Empty + ultralinkCount;
		if(!Game.Level.RespawnUltralinks) {
			int totalUltralinking = Game.Level.MaxUltralinkCount;
			textToPrint += "/" + totalUltralinking;
		}
		if(textObject) {
			textObject.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
		}
	}
}
