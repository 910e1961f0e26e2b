/*
 * Chooses between an active and an inactive transport button by whether at least 20 captured
 * ultralinks have not yet been transported. It then broadcasts a localized Type message through
 * the chosen button's hierarchy.
 */
using UnityEngine;

public class ButtonControllerUltralinkTransport : MonoBehaviour {
	
	public GameObject inactiveButton;
	
	public GameObject activeButton;
	
	private string activeTextToPrint;
	private string inactiveTextToPrint;
	
	void Start(){
		// The strings are cached here, so SetStateAndShow must run after Start.
		activeTextToPrint = Language.Get("4.0.2");
		inactiveTextToPrint = Language.Get("4.0.3");
	}
	
	void SetStateAndShow(){
		
		if(inactiveButton && activeButton){
			// With 45 captured and 20 transported, 25 remain, so the active button is shown.
			if(GameData.TotalUltralinksCaptured - GameData.UltralinkTransportCount >= 20){
				inactiveButton.SetActive(false);
				activeButton.SetActive(true);
				
				activeButton.BroadcastMessage("Type", activeTextToPrint);
			}else{
				activeButton.SetActive(false);
				inactiveButton.SetActive(true);
				
				inactiveButton.BroadcastMessage("Type", inactiveTextToPrint);
			}
		}
	}
	
}
