using UnityEngine;
using System;

/// <summary>
/// Stores progress, upgrades, capture counts, badges and answers in PlayerPrefs, with cached copies
/// held in statics.
/// </summary>
public class GameData : MonoBehaviour
{
    const string PK_GAME_LEVEL_DURATION = "MSP_GameLevelDuration";
    const string PK_GAME_PLAYER_UPGRADES = "MSP_GamePlayerUpgrades";
    const string PK_GAME_CURRENT_LEVEL_PROGRESS = "MSP_GameCurrentLevelProgress";
    const string PK_GAME_ULTRALINK_CAPTURE_COUNT = "MSP_GameUltralinkCaptureCount";
    const string PK_GAME_BADGE = "MSP_GameBadge";
    const string PK_QUESTION = "MSP_Question";
    const string PK_ULTRALINK_TRANSPORT_COUNT = "MSP_UltralinkTransportCount";

    static int mGameLevelDuration = 0;
    static int mPlayerUpgrades;
    static int mCurrentLevelProgress;
    static int[] mUltralinkCaptureCount;
    static int mUltralinkTransportCount;
    static bool mIsLoaded;

    void Awake()
    {
        // The static flag keeps data from loading twice across scene loads.
        if (!GameData.Loaded)
        {
            Debug.Log("GameData.Awake: Game data does not appear to be loaded yet, loading!");

            GameData.Load();
        }
    }

    public static void Load()
    {
        if (mIsLoaded)
        {
            return;
        }

        mGameLevelDuration = PlayerPrefs.GetInt(PK_GAME_LEVEL_DURATION, 60);
        mPlayerUpgrades = PlayerPrefs.GetInt(PK_GAME_PLAYER_UPGRADES, 0);
        mCurrentLevelProgress = PlayerPrefs.GetInt(PK_GAME_CURRENT_LEVEL_PROGRESS, 0);
        mUltralinkTransportCount = PlayerPrefs.GetInt(PK_ULTRALINK_TRANSPORT_COUNT, 0);
        
        // One slot per UltralinkType name, stored under keys ending in "_0", "_1" and so on.
        mUltralinkCaptureCount = new int[Enum.GetNames(typeof(UltralinkType)).Length];
        for (int i = 0; i < mUltralinkCaptureCount.Length; ++i)
        {
            mUltralinkCaptureCount[i] = PlayerPrefs.GetInt(PK_GAME_ULTRALINK_CAPTURE_COUNT + "_" + i, 0);
        }

        mIsLoaded = true;

        Debug.Log("GameData.Load: Game data has been loaded.");
    }

    public static bool Loaded
    {
        get { return mIsLoaded; }
    }

    public static int UltralinkTransportCount
    {
        get { return mUltralinkTransportCount; }
        set
        {
            // Writes and saves only on a real change, so the disk is not hit again for the same
            // value.
            if (value != mUltralinkTransportCount)
            {
                mUltralinkTransportCount = value;
                PlayerPrefs.SetInt(PK_ULTRALINK_TRANSPORT_COUNT, mUltralinkTransportCount);
                PlayerPrefs.Save();
            }
        }
    }

    public static int CurrentLevelProgress
    {
        get { return mCurrentLevelProgress; }
        set
        {
            // Progress is kept between 0 and 49; Game checks against 50, so clearing level 50 does
            // not store progress 50.
            if ((value >= 0) && (value < 50) && (value != mCurrentLevelProgress))
            {
                mCurrentLevelProgress = value;
                PlayerPrefs.SetInt(PK_GAME_CURRENT_LEVEL_PROGRESS, mCurrentLevelProgress);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Global game level duration setting, shared by all levels.
    /// </summary>
    /// <value>
    /// The game level duration.
    /// </value>
    public static int GameLevelDuration
    {
        get { return mGameLevelDuration; }
        set
        {
            if (value != mGameLevelDuration)
            {
                mGameLevelDuration = value;
                PlayerPrefs.SetInt(PK_GAME_LEVEL_DURATION, mGameLevelDuration);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Gets the number of Ultralinks captured in relative time.
    /// </summary>
    public static int TotalUltralinksCaptured
    {
        get
        {
            int total = 0;
            // Throws if called before Load, because the array is still null.
            foreach (int value in mUltralinkCaptureCount)
            {
                total += value;
            }

            return total;
        }
    }
    
    /// <summary>
    /// Gets the number of Ultralinks captured in relative time for an UltralinkType.
    /// </summary>
    /// <returns>
    /// The capture count for ultralink type.
    /// </returns>
    /// <param name='type'>
    /// Type.
    /// </param>
    public static int GetCaptureCountForUltralinkType(UltralinkType type)
    {
        // Currently capped to support capps of up to: 16
        if (mUltralinkCaptureCount == null)
        {
            return 0;
        }

        // Type value 1 maps to slot 0, so a type valued 0 is never counted.
        int index = (int)type - 1;
        // The check stops at 16, not at the array length, so with fewer types a high index can go
        // out of range.
        if (index >= 0 && index < 16)
        {
            return mUltralinkCaptureCount[index];
        }

        return 0;
    }

    /// <summary>
    /// Sets the capture count for ultralink type.
    /// </summary>
    /// <param name='type'>
    /// Type.
    /// </param>
    /// <param name='count'>
    /// Count.
    /// </param>
    public static void SetCaptureCountForUltralinkType(UltralinkType type, int count)
    {
        // Currently capped to support capps of up to: 16
        if (mUltralinkCaptureCount == null)
        {
            return;
        }

        int index = (int)type - 1;
        if (index >= 0 && index < 16)
        {
            // Negative counts are ignored.
            if (count != mUltralinkCaptureCount[index] && count >= 0)
            {
                mUltralinkCaptureCount[index] = count;
                PlayerPrefs.SetInt(PK_GAME_ULTRALINK_CAPTURE_COUNT + "_" + index, count);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Increments the capture count for an ultralinkType.
    /// </summary>
    /// <param name='type'>
    /// Type.
    /// </param>
    public static void IncrementCaptureCountForUltralinkType(UltralinkType type)
    {
        // Reading and writing are separate steps, so two quick calls are not atomic.
        SetCaptureCountForUltralinkType(type, GetCaptureCountForUltralinkType(type) + 1);
    }

    /// <summary>
    /// Gets the earned level for a badge.
    /// </summary>
    /// <returns>
    /// The earned level for badge.
    /// </returns>
    /// <param name='badge'>
    /// Badge.
    /// </param>
    public static BadgeLevel GetEarnedLevelForBadge(Badge badge)
    {
        // Badges are read straight from PlayerPrefs without caching, with 0 as the default level.
        return (BadgeLevel)PlayerPrefs.GetInt(PK_GAME_BADGE + "_" + (int)badge, 0);
    }

    /// <summary>
    /// Sets the earned level for a badge.
    /// </summary>
    /// <param name='badge'>
    /// Badge.
    /// </param>
    /// <param name='level'>
    /// Level.
    /// </param>
    public static void SetEarnedLevelForBadge(Badge badge, BadgeLevel level)
    {
        PlayerPrefs.SetInt(PK_GAME_BADGE + "_" + (int)badge, (int)level);
        PlayerPrefs.Save();
    }

    public static PlayerUpgrade PlayerUpgrades
    {
        get { return (PlayerUpgrade)mPlayerUpgrades; }
        set
        {
            if ((int)value != mPlayerUpgrades)
            {
                mPlayerUpgrades = (int)value;
                PlayerPrefs.SetInt(PK_GAME_PLAYER_UPGRADES, mPlayerUpgrades);
                PlayerPrefs.Save();
            }
        }
    }

    public static bool IsPlayerUpgradeUnlocked(PlayerUpgrade upgrade)
    {
        // True only when every bit in the mask is set, so a mask of several flags needs all of
        // them.
        return (PlayerUpgrades & upgrade) == upgrade;
    }

    public static void SetIsPlayerUpgradeUnlocked(PlayerUpgrade upgrade, bool unlocked)
    {
        if (unlocked)
        {
            if (!IsPlayerUpgradeUnlocked(upgrade))
            {
                // Goes through the property setter, so the change is saved immediately.
                PlayerUpgrades |= upgrade;
            }
        }
        else if (IsPlayerUpgradeUnlocked(upgrade))
        {
            PlayerUpgrades &= ~upgrade;
        }
    }

    /// <summary>
    /// Gets the status for question.
    /// </summary>
    /// <returns>
    /// The status for question.
    /// </returns>
    /// <param name='id'>
    /// Id.
    /// </param>
    public static bool GetStatusForQuestion(int id)
    {
        // Only a stored 1 counts as answered; missing keys and any other value read as false.
        return PlayerPrefs.GetInt(PK_QUESTION + "_" + id, 0) == 1 ? true : false;
    }

    /// <summary>
    /// Sets the status for question.
    /// </summary>
    /// <param name='id'>
    /// Id.
    /// </param>
    /// <param name='status'>
    /// Status.
    /// </param>
    public static void SetStatusForQuestion(int id, bool status)
    {
        PlayerPrefs.SetInt(PK_QUESTION + "_" + id, status ? 1 : 0);
        PlayerPrefs.Save();
    }
}
