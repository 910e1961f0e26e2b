/*
 * Runs the player's energy-limited weapon. Each Fire spends one energy and adds a quarter-second
 * cooldown. It also slows the current Target when that target is an Ultralink, spawns a muzzle
 * effect parented to the main camera, and spawns a damage effect near the target. Update counts
 * the cooldown down only while the game runs unpaused, and it pushes the whole-number energy to
 * the energy bar. Energy refills to ENERGY_MAX on game start, on game over and on capturing a
 * RestoreAmmo power-up, through notifications that Start subscribes and OnDestroy removes.
 */
using UnityEngine;

public class TurboBlaster : MonoBehaviour {
	/// <summary>
	/// Amount taken off an Ultralink's speed modifier per hit, doubled from level 25 on (see Fire).
	/// </summary>
	private const float MODIFIER_VALUE = 0.5f;
    private const float ENERGY_MAX = 10;
    private const float ENERGY_FIRE_COST = 1;
    private const float FIRE_DELAY = 0.25f;
    public GameObject fireEffectPrefab = null;
    public GameObject upgradeFireEffectPrefab = null;
	public GameObject damagePrefab = null;
    public Transform sight = null;
    public GameObject energyBar = null;

    private float mEnergy = 0;
    /// <summary>
    /// Seconds left before the next shot. CanFire needs this to be exactly 0, which MoveTowards
    /// reaches without overshooting.
    /// </summary>
    private float mFireDelay = 0;

    public Target Target {
        get;
        set;
    }

	private void Start() {
        mFireDelay = 0;
        mEnergy = ENERGY_MAX;

        Dispatch.Observe("GameStarted", new System.Action<Notification>(OnGameBegin));
        Dispatch.Observe("GameOver", new System.Action<Notification>(OnGameOver));
        Dispatch.Observe("PowerupCaptured", new System.Action<Notification>(OnPowerUpCaptured));
	}

    private void OnDestroy() {
        Dispatch.Remove("GameStarted", new System.Action<Notification>(OnGameBegin));
        Dispatch.Remove("GameOver", new System.Action<Notification>(OnGameOver));
        Dispatch.Remove("PowerupCaptured", new System.Action<Notification>(OnPowerUpCaptured));
    }

    public void OnGameBegin(Notification notification) {
        mEnergy = ENERGY_MAX;
    }

    public void OnGameOver(Notification notification) {
        mEnergy = ENERGY_MAX;
    }
	
	private void Update() {
        if(!Game.Running || Game.Paused) {
            return;
        }

        mFireDelay = Mathf.MoveTowards(mFireDelay, 0, Game.DeltaTime);

        // Energy is reported only from level 15 on, and earlier levels always show 0. With 7.0
        // energy the bar receives 7.
        if(Game.Level.ID >= 15) {
            energyBar.SendMessage("LassoPower", (int)mEnergy, SendMessageOptions.DontRequireReceiver);
        } else {
            energyBar.SendMessage("LassoPower", 0, SendMessageOptions.DontRequireReceiver);
        }
	}

    public void Fire() {
        if(!CanFire) {
            return;
        }

        Debug.Log("TurboBlaster.Fire");

        // Ten shots empty a full charge, and the cooldown allows at most one shot per 0.25 s of
        // game time.
        mFireDelay += FIRE_DELAY;
        mEnergy -= 1;

        if(Target != null) {
            Ultralink ultralink = Target.GetComponent<Ultralink>();
            if(ultralink != null) {
				ultralink.AddModifier(MODIFIER_VALUE * (Game.Level.ID >= 25 ? 2 : 1));
            }
        }

        // Create an effect at the player's face
        GameObject prefab = (Game.Level.ID >= 25 ? upgradeFireEffectPrefab : fireEffectPrefab);
        GameObject fireEffect = (GameObject)GameObject.Instantiate(prefab, Camera.main.transform.position, Camera.main.transform.rotation) as GameObject;
        fireEffect.transform.parent = Camera.main.transform;

        // Rotate according to view
        if(sight != null) {
            // Compute our angle
            float angle_x = this.sight.transform.position.x;
            float angle_y = this.sight.transform.position.y;

            // Tilts the effect 6 degrees per unit of the sight's world position. A sight at (2, 1)
            // gives -6 degrees about x and 12 about y.
            fireEffect.transform.Rotate(-6*angle_y, 6*angle_x, 0);
        }

        // Damage the target
        if(Target != null && damagePrefab != null) {
            // Find our muzzle position
            Transform flame = (fireEffect != null ? fireEffect.transform.Find("Flame") : null);
            // The muzzle is the effect's Flame child, or else the camera. The damage effect then
            // goes 3 units from the target toward it, because toTarget points from target to
            // muzzle. A target at (0,0,20) and a muzzle at the origin give (0,0,17).
            Vector3 fireEffectPosition = (flame != null ? flame.position : Camera.main.transform.position);

            // Compute vector towards the target
            Vector3 toTarget = (fireEffectPosition - Target.transform.position);

            // Generate effect position
            Vector3 position = Target.transform.position + (toTarget.normalized * 3f);

            // Instantiate the widget
            GameObject instance = (GameObject)GameObject.Instantiate(damagePrefab, position, Quaternion.identity);
        }
    }

    public void OnPowerUpCaptured(Notification notification) {
        PowerUp powerup = (PowerUp)notification.Sender;
        if(powerup != null && powerup.type == PowerUpType.RestoreAmmo) {
            Debug.Log("TurboBlaster.OnPowerUpCaptured: Caught an ammo powerup. Restoring to full.");
            mEnergy = ENERGY_MAX;            
        }
    }

    public bool CanFire {
        get { return mFireDelay == 0 && mEnergy >= ENERGY_FIRE_COST; }
    }
}
