/*
 * Tracks the hidden ultralinks of a level and reacts to game notifications. It clears them on
 * level load, spawns them from the level's definitions at countdown, and on a timer turns one
 * eligible ultralink into a single attacker. Behaviours loaded from resources map each type to the
 * prefab spawned for it. A capture removes the ultralink, records it, and then either respawns the
 * same type or emits level completion once no ultralinks or attacker remain. An escaped attacker
 * comes back as a fresh ultralink of its type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UltralinkController : MonoBehaviour
{

    public AudioClip ultralinkCapturedSound;

    public GameObject attackingUltralinkPrefab;

    /// <summary>
    /// There is one behaviour per type, filled in Start; spawning a type without an entry logs an
    /// error and returns null.
    /// </summary>
    private Dictionary<UltralinkType, UltralinkBehaviour> mBehaviours;

    private List<Ultralink> mUltralinks;

    private float mUltralinkAttackTime;

    /// <summary>
    /// This is non-null during an attack, and it pauses the attack timer in Update until an escape
    /// or a new countdown clears it.
    /// </summary>
    private UltralinkAttacker mAttackingUltralink;

	// Use this for initialization
	void Start ()
	{
		this.mUltralinks = new List<Ultralink>();
		this.mBehaviours = new Dictionary<UltralinkType, UltralinkBehaviour>();

        this.LoadUltralinkBehaviours();

        // Each observer is paired with a removal in OnDestroy so a destroyed controller gets no
        // further notifications.
        Dispatch.Observe("GameLevelLoaded", OnGameLevelLoaded);
        Dispatch.Observe("GameCountDown", OnGameCountdown);
        Dispatch.Observe("GameStarted", OnGameBegin);
        Dispatch.Observe("GameOver", OnGameOver);
        Dispatch.Observe("UltralinkCaptured", OnUltralinkCaptured);
        Dispatch.Observe("TargetEscaped", OnTargetEscaped);
	}

    void OnDestroy()
    {
        Dispatch.Remove("GameLevelLoaded", OnGameLevelLoaded);
        Dispatch.Remove("GameCountDown", OnGameCountdown);
        Dispatch.Remove("GameStarted", OnGameBegin);
        Dispatch.Remove("GameOver", OnGameOver);
        Dispatch.Remove("UltralinkCaptured", OnUltralinkCaptured);
        Dispatch.Remove("TargetEscaped", OnTargetEscaped);
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // With an interval of 10, the timer sums DeltaTime until it reaches 10, then tries an
	    // attack and resets to 0, whether or not an attacker was found.
	    if (Game.Running && Game.Level.UltralinkAttackInterval > 0 && this.mAttackingUltralink == null)
	    {
	        this.mUltralinkAttackTime += Game.DeltaTime;

	        if (this.mUltralinkAttackTime >= Game.Level.UltralinkAttackInterval)
	        {
	            UltralinkAttack();
	            this.mUltralinkAttackTime = 0;
	        }
	    }
	}

    private void LoadUltralinkBehaviours()
    {
        UnityEngine.Object[] ultralinkBehaviours = Resources.LoadAll("Ultralinks");

        // The foreach casts each loaded asset, so every object under Ultralinks must be an
        // UltralinkBehaviour or the cast throws.
        foreach (UltralinkBehaviour behaviour in ultralinkBehaviours)
        {
            // With duplicate types, the first one loaded wins.
            if (!this.mBehaviours.ContainsKey(behaviour.Type))
                this.mBehaviours.Add(behaviour.Type, behaviour);
            else
                Debug.LogWarning("Found duplicate behaviours for ultralink type " + behaviour.Type);
        }
    }

    public void OnGameLevelLoaded(Notification notification)
    {
        // Only tracked ultralinks are destroyed here; a leftover attacker is destroyed at
        // countdown.
        if (this.mUltralinks != null && this.mUltralinks.Count > 0)
        {
            for (int i = 0; i < this.mUltralinks.Count; i++)
            {
                Destroy(this.mUltralinks[i].gameObject);
            }

            this.mUltralinks.Clear();
        }
    }

    public void OnGameCountdown(Notification notification)
    {
        Debug.Log("UltralinkController.OnGameCountdown: Spawning ultralinks");

        GameLevel level = Game.Level;

        if (level != null)
        {
            foreach (UltralinkSpawnDefinition definition in level.Ultralinks)
            {
                // A definition with Count 3 spawns three of its type; a spawn that fails returns
                // null and is not tracked.
                for (int i = 0; i < definition.Count; i++)
                {
                    // Spawn ultralinks
                    this.SpawnUltralink(definition.Type);
                }
            }
        }

        if (this.mAttackingUltralink != null)
        {
            GameObject.Destroy(this.mAttackingUltralink.gameObject);
            this.mAttackingUltralink = null;
        }

        this.mUltralinkAttackTime = 0;
    }

    public void OnGameBegin(Notification notification)
    {
        this.mUltralinkAttackTime = 0;
    }

    void OnGameOver(Notification notification)
    {
    }

    void UltralinkAttack()
    {
        if (this.mUltralinks.Count > 0)
        {
            Ultralink ultralink = null;

            foreach (Ultralink ul in this.mUltralinks)
            {
                // The first ultralink in list order that can attack, has no current target, is not
                // being captured and is fully hidden is chosen.
                if (ul.CanAttack && !ul.CurrentTarget && !ul.BeingCaptured && ul.FullyHidden)
                {
                    ultralink = ul;
                    break;
                }
            }

            if (ultralink != null)
            {
                Debug.Log("Found ultralink to attack!");

                GameObject attacker = (GameObject) Instantiate(this.attackingUltralinkPrefab);
                UltralinkAttacker attackingUltralink = attacker.GetComponent<UltralinkAttacker>();

                // If the prefab lacks an UltralinkAttacker, no attack is recorded, but the chosen
                // ultralink is still removed and destroyed below.
                if (attackingUltralink != null)
                {
                    attackingUltralink.InitializeAsUltralink(ultralink);
                    this.mAttackingUltralink = attackingUltralink;

                    Notification.Emit(this, "UltralinkAttackBegin", this.mAttackingUltralink);
                }

                // The attacker replaces the ultralink, so it is not in the list again until
                // OnTargetEscaped respawns its type.
                this.mUltralinks.Remove(ultralink);
                Destroy(ultralink.gameObject);

                return;
            }
            else
            {
                Debug.Log("UltralinkController.UltralinkAttack: There are no ultralinks that can attack");
            }
        }
    }

    Ultralink SpawnUltralink(UltralinkAttacker attacker)
    {
        Ultralink ultralink = SpawnUltralink(attacker.Type);

        if (ultralink != null)
        {
        }

        return ultralink;
    }

    Ultralink SpawnUltralink(UltralinkType type)
    {
        UltralinkBehaviour behaviour;

        if (!this.mBehaviours.TryGetValue(type, out behaviour))
        {
            Debug.LogError("UltralinkController.SpawnUltralink: Missing behaviour for ultralink type " + type + string.Empty);
            return null;
        }

        // It is spawned at the origin, and GenerateSpawnPosition runs after the behaviour is
        // applied.
        GameObject obj = (GameObject) Instantiate(behaviour.ControllerPrefab, Vector3.zero, Quaternion.identity);
        Ultralink ultralink = obj.GetComponent<Ultralink>();

        if (ultralink == null)
        {
            Debug.LogError("UltralinkController.SpawnUltralink: Prefab is missing Ultralink component");
            Destroy(obj);
            return null;
        }
        
        ultralink.InitializeWithBehaviour(behaviour);
        ultralink.GenerateSpawnPosition();

        obj.transform.parent = this.transform;

        this.mUltralinks.Add(ultralink);
     
        return ultralink;
    }

    public void OnTargetEscaped(Notification notification)
    {
        // The sender must be an UltralinkAttacker or the cast throws; a null sender takes the else
        // branch.
        UltralinkAttacker attacker = (UltralinkAttacker) notification.Sender;

        if (attacker != null)
        {
            Debug.Log("UltralinkController.OnTargetEscaped: Attacker has escaped, respawning as ultralink");
            Notification.Emit(this, "UltralinkAttackEnd", attacker);
            this.SpawnUltralink(attacker);
            // Clearing the attacker lets Update's attack timer run again.
            this.mAttackingUltralink = null;
        }
        else
        {
            Debug.Log("UltralinkController.OnTargetEscaped: Invalid attacker sender");
        }
    }

    public void OnUltralinkCaptured(Notification notification)
    {
        Ultralink ultralink = (Ultralink) notification.Sender;

        if (ultralink != null)
        {
            this.gameObject.audio.PlayOneShot(this.ultralinkCapturedSound);

            if (this.mUltralinks.Contains(ultralink))
                this.mUltralinks.Remove(ultralink);

            GameData.IncrementCaptureCountForUltralinkType(ultralink.Type);

            // if the level is set to respawn ultralinks, spawn another one here of the same type
            if (Game.Level.RespawnUltralinks)
            {
                this.SpawnUltralink(ultralink.Type);
            }
            else
            {
                // Both checks are needed, so capturing the last hidden ultralink while an attacker
                // is out does not complete the level.
                if (this.mUltralinks.Count == 0 && this.mAttackingUltralink == null)
                {
                    Notification.Emit(this, "GameLevelComplete");
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 1, 1, 0.2f);

        // In the editor this draws a faint sphere of radius 32 around the controller.
        Gizmos.DrawWireSphere(this.transform.position, 32);
    }

}
