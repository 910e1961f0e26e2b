/*
 * Loads GameData at start and answers MenuPlay notifications by recording the chosen level ID in
 * Game.LevelToLoad and switching to the "Loading" scene.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
	
	// Use this for initialization
	void Start () 
	{	
		Debug.Log("MainMenuController.Start");
		
		Dispatch.Observe("MenuPlay", PlayNextLevel);
		
		Debug.Log("MainMenuController.Start: Loading Game Data");	
		
		GameData.Load();
	}
	
	void OnDestroy()
	{
		Dispatch.Remove("MenuPlay", PlayNextLevel);
	}
	
	
	public void LoadLevel(Notification notification) 
	{	
		Debug.Log("Load level #" + notification.Value);

	}
	
	public void PlayNextLevel(Notification notification) {
		
		Debug.Log("MainMenuController.PlayNextLevel");		
		// Value must be a GameLevelReference, otherwise the cast throws InvalidCastException. The
		// scene load is skipped when "Loading" is already active.
		GameLevelReference levelRef = (GameLevelReference)notification.Value;
		
		Game.LevelToLoad = levelRef.ID;
			
		// load our level scene but only if it isn't already loaded
		if(Application.loadedLevelName != "Loading") 
		{
			Application.LoadLevel("Loading");	
		}
	}
	
}
