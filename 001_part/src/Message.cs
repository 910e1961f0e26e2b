/*
 * Central list of notification names passed to Dispatch and Notification.Emit. Other files
 * subscribe with both these constants and matching literal strings, so a value must not change
 * unless every literal using it changes too.
 */
using UnityEngine;

public class Message {
	
	public const string SCENE_GAME_LOADED = "SceneGameLoaded";
	public const string SCENE_GAME_UNLOAD = "SceneGameUnload";
	
	public const string SCENE_FADE_IN = "SceneFadeIn";
	public const string SCENE_FADE_OUT = "SceneFadeOut";
	public const string SCENE_FADE_COMPLETE = "SceneFadeComplete";
	
	public const string GAME_COUNTDOWN = "GameCountDown";
	/// <summary>
	/// The stored value "GameStarted" differs from the constant's name, as does "PlayerDied" for
	/// PLAYER_DEATH.
	/// </summary>
	public const string GAME_BEGIN = "GameStarted";
	public const string GAME_OVER = "GameOver";
	public const string GAME_PAUSE = "GamePause";
	public const string GAME_RESUME = "GameResume";
	public const string GAME_LEVEL_LOADED = "GameLevelLoaded";
	public const string GAME_LEVEL_COMPLETE = "GameLevelComplete";
	public const string GAME_LEVEL_UNLOCKED = "GameLevelUnlocked";
	public const string GAME_LEVEL_FAILED = "GameLevelFailed";
	/// <summary>
	/// Emitted by GameFeatureUnlocker with a BadgeReference as its value.
	/// </summary>
	public const string GAME_BADGE_EARNED = "GameBadgeEarned";
	
	public const string MENU_PLAY = "MenuPlay";
	public const string MENU_NEXT_LEVEL = "MenuNextLevel";
	public const string MENU_REPLAY_LEVEL = "MenuReplayLevel";
	public const string MENU_PAUSE = "MenuPause";
	public const string MENU_RESUME = "MenuResume";
	public const string MENU_QUIT = "MenuQuit";
	
	public const string PLAYER_HEALTH_UPDATE = "PlayerHealthUpdate";
	public const string PLAYER_SPAWN = "PlayerSpawn";
	public const string PLAYER_DEATH = "PlayerDied";

	public const string TARGET_TRACKING = "TargetTracking";
	/// <summary>
	/// Carries the targeted GameObject as its value. PlayerWeaponController reads its Target
	/// component from it, and PowerUp compares instance IDs against it.
	/// </summary>
	public const string TARGET_ACQUIRED = "TargetAcquired";
	public const string TARGET_LOST = "TargetLost";
	public const string TARGET_CAPTURED = "TargetCaptured";
	public const string TARGET_ESCAPED = "TargetEscaped";

	public const string ULTRALINK_CAPTURE_BEGIN = "UltralinkCaptureBegin";
	public const string ULTRALINK_CAPTURE_END = "UltralinkCaptureEnd";
	/// <summary>
	/// GameFeatureUnlocker expects the sender to be an Ultralink.
	/// </summary>
	public const string ULTRALINK_CAPTURED = "UltralinkCaptured";
	public const string ULTRALINK_ESCAPE = "UltralinkEscape";
	public const string ULTRALINK_ATTACK_BEGIN = "UltralinkAttackBegin";
	public const string ULTRALINK_ATTACK_END = "UltralinkAttackEnd";
	/// <summary>
	/// The begin and end of this loop start and stop the tractor beam energy drain in
	/// PlayerWeaponController and the flashing damage indicator.
	/// </summary>
	public const string ULTRALINK_ATTACK_LOOP_BEGIN = "UltralinkAttackLoopBegin";
	public const string ULTRALINK_ATTACK_LOOP_END = "UltralinkAttackLoopEnd";
	
	/// <summary>
	/// Emitted by PowerUp.Capture with no value, after the session counter has been incremented.
	/// </summary>
	public const string POWERUP_CAPTURED = "PowerupCaptured";
	
	public const string DEVICE_SHAKE = "DeviceShake";
	
	public const string CAMERA_START = "CameraStart";
	public const string CAMERA_STOP = "CameraStop";
	
	public const string UNITY_REMOTE_DETECTED = "UnityRemoteDetected";
}
