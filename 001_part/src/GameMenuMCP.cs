/*
 * Runs the in-level menus and feedback for one level: it listens for game notifications through
 * Dispatch, spawns effect prefabs, switches the pause and fire buttons on and off, shows timed
 * text on the info display, and sends analytics events on Android and iOS. Menu navigation is
 * driven by a table: Start parses a CSV asset into navGrid, and the ButtonPress coroutine looks up
 * a button code there to find which menu to leave, which to open and which action to broadcast.
 * onCountdown resets the per-attempt state (levelCompleted, the three badge flags and the starting
 * progress). The level-end and badge handlers fill that state in, and ButtonPress reads it when it
 * picks the post-game menu and message. Start must run before any button press, because navGrid is
 * null until then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameMenuMCP : MonoBehaviour
{
	public TextAsset csvFile;

	public GameObject communicator;
	public GameObject pauseMenu;
	public GameObject levelCompletedMenu;
	public GameObject levelFailedMenu;
	public GameObject awesomeMenu;
	public GameObject pauseButton;
	public GameObject tutorialLevel1;
	public GameObject tutorialLevel15;
	public GameObject leftFireButton;
	public GameObject rightFireButton;
	
	public GameObject levelFailedEffect;
	public GameObject levelCompletedEffect;
	public GameObject startLevelEffect;
	public GameObject startChallengeEffect;
	public GameObject ultralinkCapturedEffect;
	public GameObject timeExtensionEffect;
	public GameObject ammoEffect;
	public GameObject batteryEffect;
	public GameObject attackHelpEffect;
	public GameObject specialEffect;
	
	public GameObject gameInfoDisplay;
	
	/// <summary>
	/// Navigation table indexed as [column, row]. Column 0 holds the button code, 1 the menu being
	/// left, 2 the menu to open and 3 the action id, as ButtonPress reads them.
	/// </summary>
	string[,] navGrid;
	/// <summary>
	/// True only after onLevelComplete in the current attempt. onCountdown and onLevelFail clear
	/// it, and the post-game menu choice depends on it.
	/// </summary>
	private bool levelCompleted = false;
	/// <summary>
	/// Set by OnBadgeEarned during a level and cleared by onCountdown. It is used only to pick the
	/// communicator message after the level.
	/// </summary>
	private bool ultralinkBadge = false;
	private bool levelBadge = false;
	private bool timeCrunchBadge = false;
	/// <summary>
	/// Progress captured at countdown, so the level 1 message appears only if progress rose during
	/// this attempt.
	/// </summary>
	private int levelProgressAtStartOfGame;
	
	/// <summary>
	/// Count of attack help effects spawned. It is never reset, so the help appears at most five
	/// times for the life of this component, across levels.
	/// </summary>
	private int mShowAttackHelp;
	
	/// <summary>
	/// Suffix of the next lose message key. It runs from 3 to 7 and then stops, which gives at most
	/// five lose messages for the life of this component.
	/// </summary>
	private int loseMessage = 3;
	
	/// <summary>
	/// Ends the analytics session when the app goes to the background and starts a new one on
	/// resume. Both happen only on Android or iOS, and the start uses a key chosen per platform.
	/// </summary>
	void OnApplicationPause( bool pauseStatus ) {
		
		if( pauseStatus ) {
			
			if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ) {
				KontagentBinding.stopSession();
			}
			
		} else {
			
			if( Application.platform == RuntimePlatform.Android ) {
				KontagentBinding.startSession("YOUR_KONTAGENT_API_KEY_1", false);
			} else if( Application.platform == RuntimePlatform.IPhonePlayer ) {
				KontagentBinding.startSession("YOUR_KONTAGENT_API_KEY_2", false);
			}
		}
	}
	
	public void Start()
	{
		// The check only logs. Execution continues either way, so a missing reference that is used
		// unguarded below, such as the buttons or csvFile, would still throw.
		if( communicator && pauseMenu && levelCompletedMenu &&						
			levelFailedMenu && awesomeMenu && pauseButton &&						
			tutorialLevel1 && tutorialLevel15 && leftFireButton &&			 	
			rightFireButton && levelFailedEffect && 
			levelCompletedEffect && startLevelEffect && 			
			startChallengeEffect && ultralinkCapturedEffect && 		
			timeExtensionEffect && ammoEffect && batteryEffect &&	 	
			attackHelpEffect && specialEffect && gameInfoDisplay) {
			Debug.Log("GameMCP: All GameObject connected");
		} else {
			Debug.Log("WARNING!!!!!!!!!!!!!!!!!!");
		}
	
		// Parse the navigation table once. ButtonPress reads navGrid and would fail on a press
		// that arrives before Start.
		navGrid = SplitCsvGrid(csvFile.text);
		
		// Each Observe here has a matching Remove in OnDestroy, so a new handler must be added in
		// both places.
		Dispatch.Observe("GameLevelComplete", onLevelComplete);
		Dispatch.Observe("GameLevelFailed", onLevelFail);
		Dispatch.Observe("GameCountDown", onCountdown);
		Dispatch.Observe("UltralinkCaptured", onUltralinkCaptured);
		Dispatch.Observe("UltralinkAttackBegin", OnUltralinkAttackBegin);
		Dispatch.Observe("GameBadgeEarned", OnBadgeEarned);
		Dispatch.Observe("PowerupCaptured", OnPowerUpCaptured);
		
		// DontRequireReceiver lets the call pass silently when the button object has no
		// ActivateButton handler.
		pauseButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
		leftFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
		rightFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnDestroy()
	{
		Dispatch.Remove("GameLevelComplete", onLevelComplete);
		Dispatch.Remove("GameLevelFailed", onLevelFail);
		Dispatch.Remove("GameCountDown", onCountdown);
		Dispatch.Remove("UltralinkCaptured", onUltralinkCaptured);
		Dispatch.Remove("UltralinkAttackBegin", OnUltralinkAttackBegin);
		Dispatch.Remove("GameBadgeEarned", OnBadgeEarned);
		Dispatch.Remove("PowerupCaptured", OnPowerUpCaptured);
	}
	
	/// <summary>
	/// Acts only when all three buttons still exist. It marks the attempt as won, spawns the effect
	/// at the origin, disables the buttons and sends an analytics event named after the level id,
	/// so level 7 gives Level_7_Complete.
	/// </summary>
	public void onLevelComplete(Notification notification)
	{
		if(pauseButton && leftFireButton && rightFireButton) {
			levelCompleted = true;
			
			Instantiate(levelCompletedEffect, new Vector3(0,0,0), Quaternion.identity);
			
			pauseButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
			leftFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
			rightFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
			
			if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )	{
				KontagentBinding.customEvent( "Level_" + Game.Level.ID.ToString() + "_Complete", createParams( "UserActions", "LevelUp", "Passed", Game.Level.ID.ToString() ));
			}
			
		}
	}
	
	/// <summary>
	/// Works like onLevelComplete but for a loss. Clearing levelCompleted makes the post-game menu
	/// and message treat the attempt as lost.
	/// </summary>
	public void onLevelFail(Notification notification)
	{
		if(pauseButton && leftFireButton && rightFireButton) {
			levelCompleted = false;
				
			pauseButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
			leftFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
			rightFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
			
			Instantiate(levelFailedEffect, new Vector3(0,0,0), Quaternion.identity);
			
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)	{
				KontagentBinding.customEvent( "Level_" + Game.Level.ID.ToString() + "_Failed", createParams( "UserActions", "LevelUp", "Failed", Game.Level.ID.ToString() ));	
			}
			
		}
	}
	
	/// <summary>
	/// Resets the per-attempt flags before any badge or end notification of the new attempt can
	/// arrive, and records the progress to compare against later. It also spawns the tutorial for
	/// levels 1 and 15, and the intro effect, which is the challenge one when the level respawns
	/// ultralinks.
	/// </summary>
	public void onCountdown(Notification notification)
	{
		levelCompleted = false;
		ultralinkBadge = false;
		levelBadge = false;
		timeCrunchBadge = false;
		
		levelProgressAtStartOfGame = GameData.CurrentLevelProgress;
		
		if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ) {
			KontagentBinding.customEvent( "Level_" + Game.Level.ID.ToString() + "_Started", createParams( "UserActions", "LevelUp", "Level Started", Game.Level.ID.ToString() ));
		}
		
		
		// Clears any text left on the display from the previous attempt.
		gameInfoDisplay.SendMessage("Type", string.Empty, SendMessageOptions.DontRequireReceiver);

		if (Game.Level.ID == 1) {
			Instantiate(tutorialLevel1, new Vector3(0,0,0), Quaternion.identity);
		}
		
		if (Game.Level.ID == 15) {
			Instantiate(tutorialLevel15, new Vector3(0,0,0), Quaternion.identity);
		}
		
		if (Game.Level.RespawnUltralinks) {
			Instantiate(startChallengeEffect, new Vector3(0,0,0), Quaternion.identity);
		} else {
			Instantiate(startLevelEffect, new Vector3(0,0,0), Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Builds a coloured capture message from localized parts: the ultralink's name key, a colour
	/// code picked per type, the same key with S appended, and a shared closing text. The ^C and ^c
	/// sequences are passed unchanged to the display's Type handler.
	/// </summary>
	public void onUltralinkCaptured(Notification notification)
	{
		Instantiate(ultralinkCapturedEffect, new Vector3(0,0,0), Quaternion.identity);
		
		
		Ultralink ul = notification.Sender as Ultralink;
		
		string captureMessage = string.Empty;
		
		switch(ul.Type) {
		case UltralinkType.Edge: captureMessage = "4.1.4.U1.H"; break;
		case UltralinkType.Body: captureMessage = "4.1.4.U2.H"; break;
		case UltralinkType.Chain: captureMessage = "4.1.4.U3.H"; break;
		case UltralinkType.Pivot: captureMessage = "4.1.4.U4.H"; break;
		case UltralinkType.Brace: captureMessage = "4.1.4.U5.H"; break;
		case UltralinkType.Energy: captureMessage = "4.1.4.U6.H"; break;
		case UltralinkType.Accelerator: captureMessage = "4.1.4.U7.H"; break;
		case UltralinkType.Thruster: captureMessage = "4.1.4.U8.H"; break;
		case UltralinkType.Seeker: captureMessage = "4.1.4.U9.H"; break;
		case UltralinkType.Disruptor: captureMessage = "4.1.4.U10.H"; break;		
		case UltralinkType.Boost: captureMessage = "4.1.4.U11.H"; break;
		case UltralinkType.Repulsor: captureMessage = "4.1.4.U12.H"; break;
		case UltralinkType.IBeam: captureMessage = "4.1.4.U13.H"; break;
		case UltralinkType.IAxis: captureMessage = "4.1.4.U14.H"; break;
		case UltralinkType.IBolt: captureMessage = "4.1.4.U15.H"; break;
		case UltralinkType.IField: captureMessage = "4.1.4.U16.H"; break;
		}
		
		// The message opens with a colour sequence, and the same sequence is restored before the
		// closing text.
		string messageToPrint = "^C7ac044ff" + Language.Get(captureMessage);
		
		switch(ul.Type) {
		case UltralinkType.Edge: messageToPrint += " ^c1e0f"; break;
		case UltralinkType.Body: messageToPrint += " ^cfe0f"; break;
		case UltralinkType.Chain: messageToPrint += " ^cf80f"; break;
		case UltralinkType.Pivot: messageToPrint += " ^cf00f"; break;
		case UltralinkType.Brace: messageToPrint += " ^cf00f"; break;
		case UltralinkType.Energy: messageToPrint += " ^cf80f"; break;
		case UltralinkType.Accelerator: messageToPrint += " ^cd0ff"; break;
		case UltralinkType.Thruster: messageToPrint += " ^cfe0f"; break;
		case UltralinkType.Seeker: messageToPrint += " ^cd0ff"; break;
		case UltralinkType.Disruptor: messageToPrint += " ^cfe0f"; break;		
		case UltralinkType.Boost: messageToPrint += " ^cf00f"; break;
		case UltralinkType.Repulsor: messageToPrint += " ^c0dff"; break;
		case UltralinkType.IBeam: messageToPrint += " ^cd0ff"; break;
		case UltralinkType.IAxis: messageToPrint += " ^cf00f"; break;
		case UltralinkType.IBolt: messageToPrint += " ^cd0ff"; break;
		case UltralinkType.IField: messageToPrint += " ^c0dff"; break;
		}

		// The second lookup uses the key with S appended, so for an Edge capture the keys read are
		// 4.1.4.U1.H and 4.1.4.U1.HS.
		captureMessage += "S";
		messageToPrint += Language.Get(captureMessage) + "^C7ac044ff ";
		messageToPrint += Language.Get("3.1.6");
		
		StartCoroutine(PrintGameInfo(messageToPrint));
	}
	
	/// <summary>
	/// Coroutine: sends the text to the display's Type handler, waits three seconds of scaled game
	/// time, then clears the display with an empty string. Nothing happens when the display
	/// reference is missing.
	/// </summary>
	IEnumerator PrintGameInfo(string textToPrint)
	{
		if( gameInfoDisplay ) {
			gameInfoDisplay.SendMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(3);
			
			gameInfoDisplay.SendMessage("Type", string.Empty, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void OnPowerUpCaptured(Notification notification)
	{
		string messageToPrint;
		
		// The as-cast yields null for any sender that is not a PowerUp, and such notifications are
		// ignored. Power-up types other than the three below spawn nothing and print nothing.
		PowerUp p = notification.Sender as PowerUp;
		if(p != null) {
			switch(p.type) {
			case PowerUpType.TimeExtension: 						
				Instantiate(timeExtensionEffect, new Vector3(0,0,0), Quaternion.identity);
				messageToPrint = Language.Get("3.1.7");
				StartCoroutine(PrintGameInfo(messageToPrint));
				break;
			case PowerUpType.Ammo:
				Instantiate(ammoEffect, new Vector3(0,0,0), Quaternion.identity);
				messageToPrint = Language.Get("3.1.9");
				StartCoroutine(PrintGameInfo(messageToPrint));
				break;
			case PowerUpType.Battery:
				Instantiate(batteryEffect, new Vector3(0,0,0), Quaternion.identity);
				messageToPrint = Language.Get("3.1.8");
				StartCoroutine(PrintGameInfo(messageToPrint));
				break;
			}
		}
	}
	
	/// <summary>
	/// Records which badge kinds were earned this attempt, for the post-game message. A Medal
	/// instead spawns the special effect right away, and other badges are ignored.
	/// </summary>
	public void OnBadgeEarned(Notification notification)
	{
		BadgeReference b = notification.Value as BadgeReference;		
		
		switch(b.Badge) {
		case Badge.Ultralink: 
			ultralinkBadge = true;
			Debug.Log("Ultra!!!");
			break;
		case Badge.Level: 
			levelBadge = true;
			Debug.Log ("LEVEL!!!");
			break;
		case Badge.TimeCrunch:
			Debug.Log("Crunch!!!");
			timeCrunchBadge = true;
			break;
		case Badge.Medal:
			Instantiate(specialEffect, new Vector3(0,0,0), Quaternion.identity);
			break;
		}
	}
	
	public void OnUltralinkAttackBegin(Notification notification) {
		// Help is shown only on levels below 12, and only for the first five attacks counted in
		// mShowAttackHelp.
		if(Game.Level.ID < 12 && mShowAttackHelp < 5) {		
			Instantiate(attackHelpEffect, new Vector3(0,0,0), Quaternion.identity);
			mShowAttackHelp++;
		}
	}
	
	/// <summary>
	/// Acts on every navGrid row whose first column equals the button code, in table order. For
	/// each row it first closes the menu named in column 1 and runs its action, then opens the menu
	/// named in column 2. It does not stop at the first match, so a duplicated code runs each of
	/// its rows in turn.
	/// </summary>
	IEnumerator ButtonPress(string buttonCode)
	{
		Debug.Log("ButtonPress: ");
		// GetUpperBound(1) equals the number of CSV lines, because SplitCsvGrid allocates one
		// extra row. The loop therefore covers each line and skips only the spare row.
		for (int y = 0; y < navGrid.GetUpperBound(1); y++) {
			if (navGrid[0,y] == buttonCode)
			{

				// In rows shorter than four fields these cells are null, which matches no case
				// below.
				string fromMenu = navGrid[1,y];
				string toMenu = navGrid[2,y]; 
				string messageId = navGrid[3,y];
				
				Debug.Log(buttonCode+fromMenu+toMenu);
				
				// Each closing branch hides its menu and waits 0.4 seconds before broadcasting the
				// action. Afterwards it reactivates the three buttons whatever the action was.
				switch (fromMenu) {
		   		case "PauseMenu": 
					
		   				if (pauseMenu) {
							pauseMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
						}
		   				yield return new WaitForSeconds(0.4f);
		   				// The action id is checked with separate ifs, so an unrecognised id only
		   				// hides the menu.
		   				if (messageId == "Resume") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Continue_clicked", createParams( "funnel", "main_menu", "Continue_Button", string.Empty ));
							}
							
							Dispatch.Broadcast(Notification.Create(this, "MenuResume"));
		   				}
						if (messageId == "Replay") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Replay_Clicked", createParams( "funnel", "main_menu", "Replay_Button", string.Empty ));	
							}
							
							Dispatch.Broadcast(Notification.Create(this, "MenuReplayLevel"));
		   				}
		   				if (messageId == "Quit") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {			
								KontagentBinding.customEvent( "Quit_Clicked", createParams( "funnel", "main_menu", "Quit_Button", string.Empty ));
							}
							
							// Quit waits a further 0.2 seconds after sending the analytics event
							// before broadcasting MenuQuit.
							yield return new WaitForSeconds (0.2f);
							Dispatch.Broadcast(Notification.Create(this, "MenuQuit"));
		   				}
		   				
						if(pauseButton && leftFireButton && rightFireButton) {
							pauseButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							leftFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							rightFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
						}
		   			break;
		   		case "LevelCompletedMenu": 
				
						// The menu and the communicator are hidden only when both references
						// exist. If either is missing, neither is hidden, but the action still
						// runs.
						if (levelCompletedMenu && communicator) {
							levelCompletedMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
							communicator.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
						}
						
						yield return new WaitForSeconds(0.4f);
						if (messageId == "NextLevel") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Next_Level_Clicked", createParams( "funnel", "main_menu", "Next_Level_Button", string.Empty ) );
							}
							
							Dispatch.Broadcast(Notification.Create(this, "MenuNextLevel"));
						}
						if (messageId == "Replay") {
							if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Replay_Clicked", createParams( "funnel", "main_menu", "Replay_Button", string.Empty ) );
							}
							
							Dispatch.Broadcast(Notification.Create(this, "MenuReplayLevel"));
						}
						if (messageId == "Quit") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Quit_Clicked", createParams( "funnel", "main_menu", "Quit_Button", string.Empty ));
							}
							
							yield return new WaitForSeconds(0.2f);
							Dispatch.Broadcast(Notification.Create(this, "MenuQuit"));
						}
		   				if(pauseButton && leftFireButton && rightFireButton) {
							pauseButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							leftFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							rightFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
						}
		   			break;
		   		case "LevelFailedMenu": 
					
						if (levelFailedMenu && communicator) {
							levelFailedMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
							communicator.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
						}
						
						yield return new WaitForSeconds(0.4f);
						// The failed-level menu handles the same actions as the completed-level
						// menu, NextLevel included.
						if (messageId == "NextLevel") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Next_Level_Clicked", createParams( "funnel", "main_menu", "Next_Level_Button", string.Empty ) );
							}
							
							Dispatch.Broadcast(Notification.Create(this, "MenuNextLevel"));
						}
						if (messageId == "Replay") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Replay_Clicked", createParams( "funnel", "main_menu", "Replay_Button", string.Empty ) );
							}
							
							Dispatch.Broadcast(Notification.Create(this, "MenuReplayLevel"));
						}
						if (messageId == "Quit") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Quit_Clicked", createParams( "funnel", "main_menu", "Quit_Button", string.Empty ) );
							}
							
							yield return new WaitForSeconds(0.2f);
							Dispatch.Broadcast(Notification.Create(this, "MenuQuit"));
						}
						if(pauseButton && leftFireButton && rightFireButton)	{
							pauseButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							leftFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							rightFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
						}
		   			break;
		   		// Only Quit has an action here. Any other id just hides the menu and reactivates
		   		// the buttons.
		   		case "AwesomeMenu": 
					
		   				if (awesomeMenu && communicator) {
							awesomeMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
							communicator.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
						}
		   				yield return new WaitForSeconds(0.4f);
		   				if (messageId == "Quit") {
							if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
								KontagentBinding.customEvent( "Quit_Clicked", createParams( "funnel", "main_menu", "Quit_Button", string.Empty ) );
							}
							
							yield return new WaitForSeconds(0.2f);
							Dispatch.Broadcast(Notification.Create(this, "MenuQuit"));
		   				}
		   				if(pauseButton && leftFireButton && rightFireButton) {
							pauseButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							leftFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
							rightFireButton.SendMessage("ActivateButton", SendMessageOptions.DontRequireReceiver);
						}
		   			break;
		   		}
		   		
		   		
		   		// Opening runs after closing, so one row can swap menus. The buttons reactivated
		   		// above are turned off again when the pause, awesome or post-game menu is opened.
		   		switch (toMenu) {
		   		case "PauseMenu": 
					
                        // MenuPause is broadcast even when the menu references are missing.
                        Dispatch.Broadcast(Notification.Create(this, "MenuPause"));
		   				if (pauseMenu && pauseButton && leftFireButton && rightFireButton) {
							pauseMenu.SetActive(true);
							pauseMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
							
							pauseButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
							leftFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
							rightFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
		   				}
		   		break;
		   		case "AwesomeMenu": 
					
		   				if (awesomeMenu && pauseButton && leftFireButton && rightFireButton) {
							awesomeMenu.SetActive(true);
							awesomeMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
							
							pauseButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
							leftFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
							rightFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
		   				}
		   		break;
		   		case "PostGameMenu": 
					
		   				if (awesomeMenu && levelFailedMenu && levelCompletedMenu && levelFailedMenu && pauseButton && leftFireButton && rightFireButton) {
							pauseButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
							leftFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
							rightFireButton.SendMessage("TurnOffButton", SendMessageOptions.DontRequireReceiver);
		   				
							// Level 50 shows the awesome menu on a win and the failed menu
							// otherwise. On other levels the completed menu also appears after a
							// loss if the level id is within the saved progress. For example,
							// failing level 10 with progress 12 shows the completed menu, while
							// failing level 13 shows the failed menu.
							if(levelCompleted && Game.Level.ID == 50) {
								awesomeMenu.SetActive(true);
								awesomeMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver); 
							} else if(!levelCompleted && Game.Level.ID == 50) { 
								levelFailedMenu.SetActive(true);
		   						levelFailedMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
							} else if(levelCompleted || Game.Level.ID <= GameData.CurrentLevelProgress) {
								levelCompletedMenu.SetActive(true);
		   						levelCompletedMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
							} else {
								levelFailedMenu.SetActive(true);
		   						levelFailedMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
							}
						}
					
					// Picks at most one communicator message by priority: time crunch badge, then
					// level badge, then ultralink badge, then a milestone for certain completed
					// levels, then a lose message. Each later step runs only while no key has been
					// chosen. This part runs even when the menu references above are missing.
					string textMessage = string.Empty;
					if(timeCrunchBadge) {
		   					// The key depends on the badge tier now stored in GameData; for
		   					// example, Gold gives 6.0.1.M25.
		   					switch(GameData.GetEarnedLevelForBadge(Badge.TimeCrunch)) {
						case BadgeLevel.Bronze: textMessage = "6.0.1.M23"; break;
						case BadgeLevel.Silver: textMessage = "6.0.1.M24"; break;
						case BadgeLevel.Gold: textMessage = "6.0.1.M25"; break;
						case BadgeLevel.Platinum: textMessage = "6.0.1.M26"; break;
						case BadgeLevel.Legendary: textMessage = "6.0.1.M27"; break;
					}
					}
					if(textMessage == string.Empty && levelBadge) {
		   					switch(GameData.GetEarnedLevelForBadge(Badge.Level)) {
						case BadgeLevel.Bronze: textMessage = "6.0.1.M18"; break;
						case BadgeLevel.Silver: textMessage = "6.0.1.M19"; break;
						case BadgeLevel.Gold: textMessage = "6.0.1.M20"; break;
						case BadgeLevel.Platinum: textMessage = "6.0.1.M21"; break;
						case BadgeLevel.Legendary: textMessage = "6.0.1.M22"; break;
					}
		   				}
					if(textMessage == string.Empty && ultralinkBadge) {
		   				switch(GameData.GetEarnedLevelForBadge(Badge.Ultralink)) {
						 	case BadgeLevel.Bronze: textMessage = "6.0.1.M13"; break;
							case BadgeLevel.Silver: textMessage = "6.0.1.M14"; break;
							case BadgeLevel.Gold: textMessage = "6.0.1.M15"; break;
							case BadgeLevel.Platinum: textMessage = "6.0.1.M16"; break;
							case BadgeLevel.Legendary: textMessage = "6.0.1.M17"; break;		 
						}
		   				}
					if(textMessage == string.Empty && levelCompleted) {
                                Debug.Log("Current: " + Game.Level.ID + " Before: " + levelProgressAtStartOfGame);
						
		   				// Level 1 gets its message only on a first clear, when progress rose past
		   				// the value saved at countdown. Levels 22 and 38 share a key.
		   				switch(Game.Level.ID) {
						case 1: if(GameData.CurrentLevelProgress > levelProgressAtStartOfGame) {
							textMessage = "6.0.1.M2";
						} 
							break;
						case 7: textMessage = "6.0.1.M8"; break;
						case 14: textMessage = "6.0.1.M9"; break;
						case 16: textMessage = "6.0.1.M11"; break;
						case 22: textMessage = "6.0.1.M12"; break;
						case 24: textMessage = "6.0.1.M10"; break;
						case 38: textMessage = "6.0.1.M12"; break;
		   				}
					}
					// Lose messages use keys 6.0.1.M3 through 6.0.1.M7 in order and appear only
					// while saved progress is below 15. The counter advances only when a message
					// is used.
					if(textMessage == string.Empty && levelCompleted == false && GameData.CurrentLevelProgress < 15 && loseMessage < 8) {
		   					textMessage = "6.0.1.M" + loseMessage;
						loseMessage++; 
		   				}
						
					// show communicator
					if (textMessage != string.Empty && communicator) { 
		   					// The communicator is activated before ShowMenu is sent with the
		   					// chosen key.
		   					communicator.SetActive(true);
		   					communicator.SendMessage("ShowMenu", textMessage, SendMessageOptions.DontRequireReceiver);
		   				} 
		   		break;
		   		}
			}
		}
	}
	
	/// <summary>
	/// Packs the four analytics fields into a new dictionary under the keys st1, st2, st3 and l, in
	/// parameter order.
	/// </summary>
	Dictionary<string,string> createParams( string st1, string st2, string st3, string l ) {
		Dictionary<string,string> tmp = new Dictionary<string,string>();
		
		tmp.Add( "st1", st1 );
		tmp.Add( "st2", st2 );
		tmp.Add( "st3", st3 );
		tmp.Add( "l", l );
		
		return tmp;
	}
	
	/// <summary>
	/// Logs the grid row by row with cells separated by |. Both loops stop before the upper bound,
	/// which leaves out only the spare column and row that SplitCsvGrid adds.
	/// </summary>
	private void DebugOutputGrid(string[,] grid) {

		string textOutput = string.Empty;

		for (int y = 0; y < grid.GetUpperBound(1); y++) {
			for (int x = 0; x < grid.GetUpperBound(0); x++) {
				
				textOutput += grid[x, y];
				textOutput += "|";
			}
			textOutput += "\n";
		}
		
		Debug.Log (textOutput);
	}
	
	// Splits a CSV file into a 2D string array
	private string[,] SplitCsvGrid(string csvText) {
		
		// Splits on the newline character only, so lines from CRLF text keep a trailing carriage
		// return that SplitCsvLine then sees.
		string[] lines = csvText.Split("\n"[0]); 
		
		// finds the max width of row
		int width = 0; 
		// The first pass finds the widest row so that every row fits. Each line is parsed twice,
		// once here and once when filling the grid.
		for (int i = 0; i < lines.Length; i++) {
			string[] row = SplitCsvLine(lines[i]); 
			width = Mathf.Max(width, row.Length); 
		}

		// creates new 2D string grid to output to
		string[,] outputGrid = new string[width + 1, lines.Length + 1]; 
		// The grid is one column and one row larger than the content. Cells past a row's end and
		// the spare row stay null.
		for (int y = 0; y < lines.Length; y++) {
			string[] row = SplitCsvLine(lines[y]); 
			for (int x = 0; x < row.Length; x++) 
			{
				outputGrid[x, y] = row[x];

				// Unescapes a quoted field, so a field read as He said ""hi"" becomes He said
				// "hi".
				outputGrid[x, y] = outputGrid[x, y].Replace ("\"\"", "\"");
			}
		}
	
		return outputGrid;
	}
	
	// Splits a single line of CSV 
	private string[] SplitCsvLine(string line) {
	    // Each regex match is one field plus an optional trailing comma, and the named group x
	    // holds its text. That text is empty where a comma or line break follows, the inside of a
	    // quoted field with doubled quotes kept, or a run of characters up to the next comma or
	    // line break. ExplicitCapture makes x group 1. For example, a,,"b,c" gives a, an empty
	    // field and b,c. A comma at the very end adds no final empty field, but a trailing
	    // carriage return adds one.
	    return (from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)", System.Text.RegularExpressions.RegexOptions.ExplicitCapture) select m.Groups[1].Value).ToArray();
	}
	

}
