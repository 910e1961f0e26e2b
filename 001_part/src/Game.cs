/*
 * Runs a single level: it loads the level's GameLevel resource, counts play time, and moves
 * through countdown, play, pause and game over by exchanging messages through Dispatch and
 * Notification. Start subscribes the handlers and loads a level. GameStarted sets Running, Update
 * ends the level once elapsed time reaches the level's Duration, and both outcomes lead to
 * GameOver. Running and Paused are copied into GameState whenever they change. Every handler
 * observed in Start is removed in OnDestroy, because Dispatch is static and would otherwise keep
 * calling this destroyed object.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour
{
    const int MAX_LEVEL_ID = 50;
    
    public GameObject gameMenuController;
    public AudioClip gameMusic;

    public static GameLevel Level { get; private set; }

    public static GameSession Session { get; private set; }

    /// <summary>
    /// Zero means no level was chosen, and Start then picks the next unplayed one.
    /// </summary>
    public static int LevelToLoad { get; set;  }

    public static float TimeElapsed { get; set; }

    public static float DeltaTime { get; set; }

    public static bool Running { get; private set; }

    public static bool Paused { get; private set; }
    
    void Start()
    {
        Dispatch.Observe("GameStarted", OnGameBegin);
        Dispatch.Observe("GameOver", OnGameOver);
        Dispatch.Observe("GamePause", OnGamePause);
        Dispatch.Observe("GameResume", OnGameResume);
        Dispatch.Observe("GameLevelComplete", OnGameLevelComplete);
        Dispatch.Observe("GameLevelFailed", OnGameLevelFailed);

        Dispatch.Observe("MenuPause", OnMenuPause);
        Dispatch.Observe("MenuResume", OnMenuResume);
        Dispatch.Observe("MenuNextLevel", OnMenuNextLevel);
        Dispatch.Observe("MenuReplayLevel", OnMenuReplayLevel);
        Dispatch.Observe("MenuQuit", OnMenuQuit);

        Dispatch.Observe("PowerupCaptured", OnPowerUpCaptured);
        
        // With CurrentLevelProgress at 3, the game loads level 4.
        if (LevelToLoad == 0)
        {
            LevelToLoad = GameData.CurrentLevelProgress + 1;
            Debug.Log("Game.Start: Loading next available level " + LevelToLoad);
        }
    
        LoadLevel(LevelToLoad);
    }

    void OnDestroy()
    {
        Dispatch.Remove("GameStarted", OnGameBegin);
        Dispatch.Remove("GameOver", OnGameOver);
        Dispatch.Remove("GamePause", OnGamePause);
        Dispatch.Remove("GameResume", OnGameResume);
        Dispatch.Remove("GameLevelComplete", OnGameLevelComplete);
        Dispatch.Remove("GameLevelFailed", OnGameLevelFailed);

        Dispatch.Remove("MenuPause", OnMenuPause);
        Dispatch.Remove("MenuResume", OnMenuResume);
        Dispatch.Remove("MenuNextLevel", OnMenuNextLevel);
        Dispatch.Remove("MenuReplayLevel", OnMenuReplayLevel);
        Dispatch.Remove("MenuQuit", OnMenuQuit);

        Dispatch.Remove("PowerupCaptured", OnPowerUpCaptured);
    }
    
    void Update()
    {
        // Always update DeltaTime, even if the game is paused, as this value
        // can be used for paused updates by other scripts.
        if (!Paused)
        {
            DeltaTime = Time.deltaTime;
        }
        else
        {
            DeltaTime = 0.0f;
        }

        if (Running && !Paused)
        {
            // Time can only update when the game is running.
            TimeElapsed += Time.deltaTime;

            // Clamping stops TimeElapsed from going past the Duration.
            if (TimeElapsed > Level.Duration)
            {
                TimeElapsed = Level.Duration;
            }

            // Broadcast is synchronous, so the resulting GameOver handler clears Running before
            // this returns, and the end is signalled only once.
            if (TimeElapsed >= Level.Duration)
            {
                // Level.RespawnUltralinks alone decides whether the level completes or fails when
                // time runs out.
                if (Level.RespawnUltralinks)
                {
                    Dispatch.Broadcast(Notification.Create(this, "GameLevelComplete"));
                }
                else
                {
                    Dispatch.Broadcast(Notification.Create(this, "GameLevelFailed"));
                }
            }
        }
    }

    void LoadLevel(int id)
    {
        // Ids below 10 get a leading zero: 7 loads "Levels/Level-07" and 12 loads
        // "Levels/Level-12".
        string levelName = "Levels/Level-" + (id < 10 ? "0" : string.Empty) + id;

        Level = Resources.Load<GameLevel>(levelName);

        // Level is now null, so OnMenuNextLevel and OnMenuReplayLevel will not load anything
        // afterwards.
        if (Level == null)
        {
            Debug.LogError("Game.LoadedLevel: Missing resource failed to load for level: " + id);
            return;
        }

        Debug.Log("Game.LoadedLevel: Loaded Level: " + id);
        
        Level.ID = id;
        
        // Every load, replays included, restarts the clock and the flags, and a fresh GameSession
        // replaces the old one.
        TimeElapsed = 0.0f;
        Running = false;
        Paused = false;
        GameState.Running = false;
        GameState.Paused = false;
        
        Session = new GameSession();

        Notification.Emit(this, "CameraStart");
        Notification.Emit(this, "SceneFadeIn");
        Notification.Emit(this, "GameLevelLoaded");
        // Running stays false until "GameStarted" arrives. GameCountdown broadcasts it at the end
        // of the countdown it begins on "GameCountDown".
        Notification.Emit(this, "GameCountDown");
    }

    public void OnGameBegin(Notification notification)
    {
        Debug.Log("Game.OnGameBegin");

        Running = true;
        GameState.Running = true;
        
        audio.Play();
    }

    public void OnGameOver(Notification notification)
    {
        Debug.Log("Game.OnGameOver");

        Running = false;
        GameState.Running = false;

        audio.Stop();

        // The menu appears three seconds later, through a coroutine run on this object.
        StartCoroutine(DelayGameOverMenuShow());
    }

    public void OnGameLevelComplete(Notification notification)
    {
        // Unlock the next level here
        if (GameData.CurrentLevelProgress == Level.ID - 1 && GameData.CurrentLevelProgress < MAX_LEVEL_ID)
        {
            Debug.Log("Game.OnGameLevelComplete: Unlocked next level (" + (Level.ID + 1) + ")");
            GameData.CurrentLevelProgress = Level.ID;
            Notification.Emit(this, "GameLevelUnlocked", GameLevelReference.ByNumber(Level.ID));
        }

        Dispatch.Broadcast(Notification.Create(this, "GameOver"));
    }

    public void OnGameLevelFailed(Notification notification)
    {
        Dispatch.Broadcast(Notification.Create(this, "GameOver"));
    }

    public void OnGamePause(Notification notification)
    {
        Debug.Log("Game.OnGamePause");

        audio.Stop();

        Paused = true;
        GameState.Paused = true;
    }

    public void OnGameResume(Notification notification)
    {
        Debug.Log("Game.OnGameResume");

        audio.Play();

        Paused = false;
        GameState.Paused = false;
    }

    IEnumerator DelayGameOverMenuShow()
    {
        yield return new WaitForSeconds(3.0f);

        if (gameMenuController != null)
        {
            // SendMessage passes a fixed argument, and DontRequireReceiver keeps it silent if
            // nothing handles "ButtonPress".
            gameMenuController.SendMessage("ButtonPress", "3.1.2", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnMenuPause(Notification notification)
    {
        Debug.Log("Game.OnMenuPause");

        // Pause and resume requests are only forwarded when they change state, so repeated menu
        // presses do not stop or restart the music twice.
        if (!Paused)
        {
            Notification.Emit(this, "GamePause");
        }
    }

    public void OnMenuResume(Notification notification)
    {
        Debug.Log("Game.OnMenuResume");

        if (Paused)
        {
            Notification.Emit(this, "GameResume");
        }
    }

    public void OnMenuNextLevel(Notification notification)
    {
        Debug.Log("Game.OnMenuNextLevel");

        if (Level != null)
        {
            // After the last level, play wraps round to level 1.
            if (Level.ID == MAX_LEVEL_ID)
            {
                LoadLevel(1);
            }
            else
            {
                LoadLevel(Level.ID + 1);
            }
        }
    }

    public void OnMenuReplayLevel(Notification notification)
    {
        Debug.Log("Game.OnMenuReplayLevel");

        if (Level != null)
        {
            LoadLevel(Level.ID);
        }
        else
        {
            Debug.LogError("There is no level to reload.");
        }
    }

    public void OnMenuQuit(Notification notification)
    {
        Notification.Emit(this, "CameraStop");
        Notification.Emit(this, "SceneFadeOut");

        // This is subscribed only here and removed in OnSceneFadeComplete, so the main menu loads
        // once per quit, and only after the fade that follows a quit.
        Dispatch.Observe("SceneFadeComplete", OnSceneFadeComplete);
    }

    public void OnSceneFadeComplete(Notification notification)
    {
        Dispatch.Remove("SceneFadeComplete", OnSceneFadeComplete);

        StartCoroutine(LoadMainMenu());
    }

    IEnumerator LoadMainMenu()
    {
        AsyncOperation ao = Application.LoadLevelAsync("Main Menu");
        yield return ao;
    }

    public void OnPowerUpCaptured(Notification notification)
    {
        // The message's sender must be a PowerUp, or this cast throws.
        PowerUp powerup = (PowerUp)notification.Sender;
        if (powerup != null && powerup.type == PowerUpType.Time)
        {
            Debug.Log("Game.OnPowerUpCaptured: Caught a time extension. Adding game time.");

            // Taking 15 seconds off the elapsed time gives the player 15 more seconds before
            // Duration is reached.
            TimeElapsed -= 15.0f;
        }
    }
}
