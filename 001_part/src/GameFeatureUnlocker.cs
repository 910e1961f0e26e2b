/*
 * Awards badge levels in response to level-complete, ultralink-captured and power-up-captured
 * notifications, which are subscribed in Start and removed in OnDestroy. Each handler reads
 * current progress from Game, Game.Session or GameData and picks a target badge level. Every award
 * goes through UnlockBadge, which stores the level in GameData only when it is higher than the
 * stored one and then emits GAME_BADGE_EARNED. As a result, repeated or lower awards are logged
 * and ignored.
 */
using UnityEngine;

public class GameFeatureUnlocker : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// These literal names equal Message.GAME_LEVEL_COMPLETE, ULTRALINK_CAPTURED and
		// POWERUP_CAPTURED, and OnDestroy must remove exactly the same name and handler pairs.
		Dispatch.Observe ("GameLevelComplete",  OnLevelComplete);
		Dispatch.Observe ("UltralinkCaptured", OnUltralinkCaptured);	
		Dispatch.Observe ("PowerupCaptured", OnPowerUpCaptured);
	}
	
	void OnDestroy() {
		Dispatch.Remove ("GameLevelComplete", OnLevelComplete);
		Dispatch.Remove ("UltralinkCaptured", OnUltralinkCaptured);	
		Dispatch.Remove ("PowerupCaptured", OnPowerUpCaptured);
	}
	
	public void OnLevelComplete(Notification notification) 
	{
		Debug.Log ("GameFeatureUnlocker.OnLevelComplete: Completed level " + Game.Level.ID);
		
		// Score levels are tied to exact level IDs. For example, finishing level 10 requests Two,
		// while levels 11 to 19 request nothing. Replaying level 5 after holding Three changes
		// nothing because UnlockBadge never lowers a badge.
		switch(Game.Level.ID)
		{
		case 5:
			UnlockBadge(Badge.Score, BadgeLevel.One);
			break;
		case 10:
			UnlockBadge(Badge.Score, BadgeLevel.Two);
			break;
		case 20:
			UnlockBadge(Badge.Score, BadgeLevel.Three);
			break;
		case 30:
			UnlockBadge(Badge.Score, BadgeLevel.Four);
			break;
		case 50:
			UnlockBadge(Badge.Score, BadgeLevel.Five);
			break;
		}
		
		// check for time lurker badge eligibilty
		if(Game.Level.ID > 19 && Game.TimeElapsed <= Game.Level.Duration / 2) 
		{
			// Applies to levels 20 and up that are finished within half the duration. With a
			// duration of 60, TimeElapsed must be 30 or less. Each such finish raises TimeLurker
			// one step, and once it is at Five no case matches.
			BadgeLevel currentBadgeLevel = GameData.GetEarnedLevelForBadge(Badge.TimeLurker);
			
			switch(currentBadgeLevel)
			{
			case BadgeLevel.None:
				UnlockBadge(Badge.TimeLurker, BadgeLevel.One);
				break;
			case BadgeLevel.One:
				UnlockBadge(Badge.TimeLurker, BadgeLevel.Two);
				break;
			case BadgeLevel.Two:
				UnlockBadge(Badge.TimeLurker, BadgeLevel.Three);
				break;
			case BadgeLevel.Three:
				UnlockBadge(Badge.TimeLurker, BadgeLevel.Four);
				break;
			case BadgeLevel.Four:
				UnlockBadge(Badge.TimeLurker, BadgeLevel.Five);
				break;
			}
		}			
	}
	
	public void OnPowerUpCaptured(Notification notification) 
	{
		if(Game.Session != null)
		{
			// check for visual glitch badge eligibilty
			if(Game.Session.PowerUpsCaptured == 4) 
			{
				// Only the capture that brings the session count to exactly 4 triggers this, so
				// each session can raise VisualGlitch at most one step.
				BadgeLevel currentBadgeLevel = GameData.GetEarnedLevelForBadge(Badge.VisualGlitch);
				
				switch(currentBadgeLevel)
				{
				case BadgeLevel.None:
					UnlockBadge(Badge.VisualGlitch, BadgeLevel.One);
					break;
				case BadgeLevel.One:
					UnlockBadge(Badge.VisualGlitch, BadgeLevel.Two);
					break;
				case BadgeLevel.Two:
					UnlockBadge(Badge.VisualGlitch, BadgeLevel.Three);
					break;
				case BadgeLevel.Three:
					UnlockBadge(Badge.VisualGlitch, BadgeLevel.Four);
					break;
				case BadgeLevel.Four:
					UnlockBadge(Badge.VisualGlitch, BadgeLevel.Five);
					break;
				}
			}
		}			
	}
	
	public void OnUltralinkCaptured(Notification notification) 
	{
		// A sender that is not an Ultralink throws InvalidCastException here. A null sender passes
		// the cast and is skipped by the check below.
		Ultralink ultralink = (Ultralink)notification.Sender;
		
		if(ultralink != null) 
		{
			Debug.Log("GameFeatureUnlocker.OnUltralinkCaptured: Captured " + ultralink.Type);
			
			int ultralinksCaptured = GameData.TotalUltralinksCaptured;
			
			// Thresholds are tested from the highest down, so only the top qualifying level is
			// requested. For example, 25 total captures requests Three.
			if(ultralinksCaptured >= 80) 
			{
				UnlockBadge(Badge.Collector, BadgeLevel.Five);	
			}
			else if(ultralinksCaptured >= 40) 
			{
				UnlockBadge(Badge.Collector, BadgeLevel.Four);	
			}
			else if(ultralinksCaptured >= 20) 
			{
				UnlockBadge(Badge.Collector, BadgeLevel.Three);	
			}
			else if(ultralinksCaptured >= 10) 
			{
				UnlockBadge(Badge.Collector, BadgeLevel.Two);	
			}
			else if(ultralinksCaptured >= 5) 
			{
				UnlockBadge(Badge.Collector, BadgeLevel.One);	
			}
			
			// The combined count of the two types skips the lower levels and goes straight to Five
			// once it reaches 10.
			int uberUltralinks = 
					GameData.GetCaptureCountForUltralinkType(UltralinkType.AlphaAmaze) + 
					GameData.GetCaptureCountForUltralinkType(UltralinkType.FireFlyFlash);
			
			if(uberUltralinks >= 10) 
			{
				UnlockBadge(Badge.UberLinker, BadgeLevel.Five);
			}
		}			
	}
	
	private void UnlockBadge(Badge badge, BadgeLevel level) 
	{
		Debug.Log("GameFeatureUnlocker.UnlockBadge: " + badge + " to level " + level);
		
		BadgeLevel currentBadgeLevel  = GameData.GetEarnedLevelForBadge(badge);
		
		Debug.Log("Current level: " + badge + " is " + currentBadgeLevel);
		
		// The < comparison assumes BadgeLevel values grow from None to Five. An event is emitted
		// only when the stored level actually rises.
		if(currentBadgeLevel < level) 
		{
			GameData.SetEarnedLevelForBadge(badge, level);
			
			Debug.Log ("GameFeatureUnlocker.UnlockBadge: Unlocked badge level");	
			
			Notification.Emit(this, Message.GAME_BADGE_EARNED, new BadgeReference(badge, level));
		}
		else 
		{
			Debug.Log("GameFeatureUnlocker.UnlockBadge: Badge is already at a higher level.");
		}
	}
}
