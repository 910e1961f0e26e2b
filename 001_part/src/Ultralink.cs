/*
 * Drives one enemy whose spawn and target points lie 32 units from the origin.
 * InitializeWithBehaviour attaches the model and sets its starting visibility. Start then picks a
 * first target point, so the behaviour has to be set before Start runs. Each frame, Update
 * recovers the speed modifier that TurboBlaster hits lower, steers the target point, moves by the
 * behaviour's movement type and cycles stealth. Targeting notifications mark the acquired
 * Ultralink as current, which reveals it and suspends stealth until a TargetLost arrives.
 */
using System;
using UnityEngine;

public class Ultralink : Target {
    private UltralinkBehaviour mBehaviour = null;

    public GameObject forceField;

    // Basic states
    bool mIsVisible = false;
    bool mIsCurrentTarget = false;

    // Child model
    GameObject mModel = null;
    UltralinkModelController mModelController = null;

    // Movement
    Vector3 mTargetPosition = Vector3.zero;
    /// <summary>
    /// Random per-axis offsets, in radians, from the last GenerateTargetVectors call.
    /// UpdateTargetPosition adds them to the base direction every frame.
    /// </summary>
    Vector3 mTargetPositionRelativeAngle = Vector3.zero;

    // Visual effects
    Light mLight = null;
    public GameObject damageParticlesContainer = null;
    ParticleSystem mDamageParticles = null;

    // Behaviour state
    float mStealthInterval = 0;
	/// <summary>
	/// Speed multiplier kept between 0.1 and 1. Hits lower it, and UpdateBehaviour restores it by
	/// 0.2 per second.
	/// </summary>
	float mModifier = 1;

    #region Setup

	private void Start() {
        mIsVisible = false;
        mIsCurrentTarget = false;
        mLight = GetComponent<Light>();
        mDamageParticles = damageParticlesContainer.GetComponent<ParticleSystem>();
        mStealthInterval = 0.0f;

		mModifier = 1;

        Dispatch.Observe("TargetAcquired", new System.Action<Notification>(onTargetingSystemTargetAcquired));
        Dispatch.Observe("TargetLost", new System.Action<Notification>(onTargetingSystemTargetLost));

        GenerateTargetPosition();
	}

    private void OnDestroy() {
        Dispatch.Remove("TargetAcquired", new System.Action<Notification>(onTargetingSystemTargetAcquired));
        Dispatch.Remove("TargetLost", new System.Action<Notification>(onTargetingSystemTargetLost));
    }
    
    public void InitializeWithBehaviour(UltralinkBehaviour behaviour) {
        if(behaviour == null) {
            return;
        }

        Debug.Log("Ultralink.InitializeWithBehaviour: Initialized as type " + behaviour.Type);
        mBehaviour = behaviour;
        mModel = (GameObject)GameObject.Instantiate(mBehaviour.ModelPrefab, Vector3.zero, Quaternion.identity);
        mModel.transform.parent = this.transform;
        mModelController = mModel.GetComponent<UltralinkModelController>();

        // Stealth types start fully hidden (1) and others fully shown (0), matching how
        // FullyHidden and FullyVisible read the value.
        if(!mBehaviour.CanStealth) {
            mModelController.TargetVisibility = 0;
            mModelController.Visibility = 0;
        } else {
            mModelController.TargetVisibility = 1;
            mModelController.Visibility = 1;
        }

        // Shifts the force field up, in its own space, by the height of the model bounds' center,
        // and scales it to 90% of the bounds size. A model 2 units tall gives a field 1.8 tall.
        if(forceField != null) {
            Bounds bounds = mModelController.Bounds;
            forceField.transform.Translate(0, bounds.center.y, 0);
            forceField.transform.localScale = bounds.size * 0.9f;
        }
    }

    /// <summary>
    /// Places the Ultralink 32 units from the origin along the camera's up axis (above or below),
    /// or in a random direction for ANYWHERE and any other location. Without a behaviour it stays
    /// where it is.
    /// </summary>
    public void GenerateSpawnPosition() {
        if(mBehaviour == null) {
            return;
        }

        switch(mBehaviour.SpawnLocation) {
            case UltralinkSpawnLocation.ABOVE:
                this.transform.position = Camera.main.transform.up * 32.0f;
                break;
            case UltralinkSpawnLocation.BELOW:
                this.transform.position = -Camera.main.transform.up * 32.0f;
                break;
            default:
            case UltralinkSpawnLocation.ANYWHERE:
                this.transform.position = UnityEngine.Random.onUnitSphere * 32.0f;
                break;
        }
    }

    private void GenerateTargetPosition() {
        // ABOVE and BELOW scatter up to 30 degrees per axis around world up or down. The default
        // allows ±60 degrees on x and z but only 0 to 30 on y, so its points lean upward from the
        // camera's forward.
        switch(mBehaviour.SpawnLocation) {
            case UltralinkSpawnLocation.ABOVE:
                GenerateTargetVectors(Vector3.up, 30.0f);
                break;
            case UltralinkSpawnLocation.BELOW:
                GenerateTargetVectors(Vector3.down, 30.0f);
                break;
            default:
                GenerateTargetVectors(Camera.main.transform.forward, new Vector3(-60.0f, 0.0f, -60.0f), new Vector3(60.0f, 30, 60.0f));
                break;
        }
    }

    private void GenerateTargetVectors(Vector3 forward, float degrees) {
        GenerateTargetVectors(forward, new Vector3(degrees, degrees, degrees));
    }

    private void GenerateTargetVectors(Vector3 forward, Vector3 degrees) {
        // Compute random yaw, pitch, and roll
        float x = UnityEngine.Random.Range(-degrees.x, degrees.x) * Mathf.Deg2Rad;
        float y = UnityEngine.Random.Range(-degrees.y, degrees.y) * Mathf.Deg2Rad;
        float z = UnityEngine.Random.Range(-degrees.z, degrees.z) * Mathf.Deg2Rad;

        // Generate a point offset somewhere from our direction vector
        Vector3 result = (new Vector3(forward.x + x, forward.y + y, forward.z + z)).normalized;

        // Return our position along this direction
        mTargetPositionRelativeAngle = new Vector3(x, y, z);
        mTargetPosition = result * 32;
    }

    private void GenerateTargetVectors(Vector3 forward, Vector3 degrees_min, Vector3 degrees_max) {
        // Compute random yaw, pitch, and roll
        float x = UnityEngine.Random.Range(degrees_min.x, degrees_max.x) * Mathf.Deg2Rad;
        float y = UnityEngine.Random.Range(degrees_min.y, degrees_max.y) * Mathf.Deg2Rad;
        float z = UnityEngine.Random.Range(degrees_min.z, degrees_max.z) * Mathf.Deg2Rad;

        // Generate a point offset somewhere from our direction vector
        Vector3 result = (new Vector3(forward.x + x, forward.y + y, forward.z + z)).normalized;

        // Return our position along this direction
        mTargetPositionRelativeAngle = new Vector3(x, y, z);
        mTargetPosition = result * 32;
    }
    
    #endregion

    #region Update

    private void Update() {
        if(mBehaviour == null) {
            return;
        }

        // The order matters here. The modifier is updated before movement uses it, and the target
        // point is refreshed before translation heads toward it.
        UpdateBehaviour();
        UpdateAnimations();
        UpdateTargetPosition();
        UpdateTranslation();
        UpdateModelRotation();
        UpdateVisibility();
    }

    private void UpdateBehaviour() {
		// Recovery is 0.2 per second, so after a 0.5 hit the modifier climbs from 0.5 back to 1 in
		// 2.5 seconds.
		mModifier += Game.DeltaTime * 0.2f;
		if(mModifier > 1) {
			mModifier = 1;
		}

		DebugConsole.Write("Modifier: " + System.Math.Round(mModifier, 2));
    }

	/// <summary>
	/// Subtracts a hit and floors the result at 0.1. A level-25 hit of 1.0 from full leaves 0.1
	/// rather than stopping the Ultralink.
	/// </summary>
	public void AddModifier(float value) {
		mModifier -= value;
		if(mModifier < 0.1f) {
			mModifier = 0.1f;
		}
	}

    private void UpdateAnimations() {
        if (BeingCaptured) {
            mModelController.CrossFadeAnimation("Lasso", 0.3f);
        } else {
            mModelController.CrossFadeAnimation("Idle", 0.3f);
        }
    }

    private void UpdateTargetPosition() {
        // Ensure we sit within our allowed height range
        Vector3 targetPosition = Vector3.zero;
        // The goal is rebuilt from the stored offsets every frame, so in the default case it
        // follows the camera's current forward as the camera turns.
        switch(mBehaviour.SpawnLocation) {
            case UltralinkSpawnLocation.ABOVE:
                targetPosition = (mTargetPositionRelativeAngle + Vector3.up).normalized * 32.0f;
                break;
            case UltralinkSpawnLocation.BELOW:
                targetPosition = (mTargetPositionRelativeAngle + Vector3.down).normalized * 32.0f;
                break;
            default:
                targetPosition = (mTargetPositionRelativeAngle + Camera.main.transform.forward).normalized * 32.0f;
                break;
        }

        // Keep target above floor
        if(targetPosition.y < 0) {
            // Clamping y to 0 keeps the goal out of the lower half, leaving it on or inside the
            // radius-32 sphere.
            targetPosition.y = 0;
        }

        // Move towards target position
        mTargetPosition = Vector3.Slerp(mTargetPosition, targetPosition, 0.5f * Game.DeltaTime);

        // Regenerate position if we've reached our target
        float distance = Vector3.Distance(this.transform.position, mTargetPosition);
        // The target point moves only 0.5 × DeltaTime of the way per frame (about 1.7% at 30 fps),
        // so it drifts rather than jumps. Within 6 units of it, a fresh random target is chosen.
        if(distance < 6.0f) {
            GenerateTargetPosition();
        }
    }

    private void UpdateVisibility() {
        // Stealth cycling runs only for stealth types with a positive interval, and it pauses
        // while this Ultralink is the current target.
        if(!mIsCurrentTarget && mBehaviour.CanStealth && mBehaviour.BreakStealthInterval > 0) {
            mStealthInterval += Game.DeltaTime;

            // The timer keeps counting during fades, but a switch needs the model at exactly 1 or
            // 0. With interval 3 and period 1, the Ultralink stays hidden at least 3 s, then shows
            // for at least 1 s including its fade-in.
            if(mModelController.Visibility == 1.0f && mStealthInterval >= mBehaviour.BreakStealthInterval) {
                mModelController.TargetVisibility = 0;
                mStealthInterval = 0;
            }

            if(mModelController.Visibility == 0.0f && mStealthInterval >= mBehaviour.BreakStealthPeriod) {
                mModelController.TargetVisibility = 1;
                mStealthInterval = 0;
            }
        }
    }

    private void UpdateTranslation() {
        switch(mBehaviour.MovementType) {
            case UltralinkMovementType.BACK_AND_FORTH: {
                MoveLinear();
                break;
            }
            case UltralinkMovementType.FREE_FORM: {
                MoveFreeForm();
                break;
            }
            case UltralinkMovementType.WORLD_EDGE: {
                MoveAlongWorldEdge();
                break;
            }
        }
    }

    /// <summary>
    /// Heads straight for the target point and snaps its rotation to face it. The step is Speed ×
    /// DeltaTime × modifier.
    /// </summary>
    private void MoveLinear() {
        Vector3 toTarget = mTargetPosition - this.transform.position;
        Quaternion rotation = Quaternion.LookRotation(toTarget);
        float distance = Speed * Game.DeltaTime * mModifier;

        this.transform.position = Vector3.MoveTowards(this.transform.position, mTargetPosition, distance);
        this.transform.rotation = rotation;
    }

    /// <summary>
    /// Turns gradually toward the target and always moves along its current forward, so its path
    /// curves and can overshoot before it swings back.
    /// </summary>
    private void MoveFreeForm() {
        Vector3 toTarget = mTargetPosition - this.transform.position;
        Quaternion rotation = Quaternion.LookRotation(toTarget);
        float distance = Speed * Game.DeltaTime * mModifier;

        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rotation, Game.DeltaTime * 0.5f);
        this.transform.position = this.transform.position + (this.transform.forward * distance);
    }

    /// <summary>
    /// Moves along its current forward, then clamps the distance from the origin to 32 so it slides
    /// along the sphere's surface. It turns toward the target by at most 32 degrees per second.
    /// </summary>
    private void MoveAlongWorldEdge() {
        Vector3 currentPosition = this.transform.position;
        Vector3 currentForward = this.transform.forward;
        Vector3 toTarget = mTargetPosition - this.transform.position;
        Quaternion currentRotation = this.transform.rotation;
        Quaternion rotation = Quaternion.LookRotation(toTarget);
        float distance = Speed * Game.DeltaTime * mModifier;

        float rotationSpeed = 32.0f * Game.DeltaTime;
        float radius = 32;
        this.transform.position = Vector3.ClampMagnitude(currentPosition + currentForward.normalized * distance, radius);
        this.transform.rotation = Quaternion.RotateTowards(currentRotation, rotation, rotationSpeed);
    }

    private void UpdateModelRotation() {
        
    }

    #endregion

    #region State

    override public void Capture() {
        Debug.Log("Ultralink.Capture: " + this.Type);

        // Unity defers Destroy to the end of the frame, so the count and notification below still
        // run.
        Destroy(this.gameObject);

		if(Game.Session != null) {
			Game.Session.UltralinksCaptured += 1;
		}

        Notification.Emit(this, "UltralinkCaptured");
    }

    public override void ShowDamageEffect(Vector3 position) {
        damageParticlesContainer.transform.position = position;
    }

    /// <summary>
    /// Acts only when the value changes. Losing target status stops capture and hides a stealth
    /// type again, while gaining it reveals the Ultralink. Both cases reset the stealth timer so
    /// the cycle restarts.
    /// </summary>
    public void SetIsCurrentTarget(bool value) {
        if(value != mIsCurrentTarget) {
            mIsCurrentTarget = value;
            if(!mIsCurrentTarget) {
                BeingCaptured = false;
                Visible = false;
                mStealthInterval = 0;
            } else {
                Visible = true;
                mStealthInterval = 0;
            }
        }
    }

    public bool CurrentTarget {
        get { return mIsCurrentTarget; }
    }

    #endregion

    #region Properties

    private float Speed {
        get { return mBehaviour.Speed; }
    }

    public UltralinkBehaviour Behaviour {
        get { return mBehaviour; }
    }

    public UltralinkModelController ModelController {
        get { return mModelController; }
    }

    public UltralinkType Type {
        get { return mBehaviour.Type; }
    }

    public bool CanAttack {
        get { return mBehaviour.CanAttack; }
    }

    public override Bounds Bounds {
        get {
            if(mModelController != null) {
                return mModelController.Bounds;
            }

            // Before a model exists, returns a 1×1×1 box centred on the Ultralink.
            return new Bounds(this.transform.position, new Vector3(1, 1, 1));
        }
    }

    public override bool BeingCaptured {
        // The capture state is stored as the light's enabled flag. The setter also switches damage
        // particle emission and the model's own flag.
        get { return mLight.enabled; }
        set {
            mLight.enabled = value;
            mDamageParticles.enableEmission = value;

            if(mModelController != null) {
                mModelController.BeingCaptured = value;
            }
        }
    }

    public bool Visible {
        get { return mIsVisible; }
        set {
            mIsVisible = value;

            // For stealth types, TargetVisibility 0 means shown and 1 means hidden. Other types
            // are forced to stay visible whatever value is set.
            if(mBehaviour.CanStealth) {
                if(mIsVisible) {
                    mModelController.TargetVisibility = 0;
                } else {
                    mModelController.TargetVisibility = 1;
                }
            } else {
                mIsVisible = true;
                mModelController.TargetVisibility = 0;
            }
        }
    }

    public bool FullyVisible {
        get { return mModelController.Visibility == 0; }
    }

    public bool FullyHidden {
        get { return mModelController.Visibility == 1; }
    }

    public float Visibility {
        get { return mModelController.Visibility; }
    }

    #endregion

    #region Notification Observers

    void onTargetingSystemTargetAcquired(Notification notification) {
        GameObject target = notification.Value as GameObject;
        if(target != null) {
            // Instance IDs pick out the one Ultralink that was acquired. TargetLost, by contrast,
            // clears every Ultralink without checking its value.
            if(this.gameObject.GetInstanceID() == target.GetInstanceID()) {
                SetIsCurrentTarget(true);
            }
        }
    }

    void onTargetingSystemTargetLost(Notification notification) {
        SetIsCurrentTarget(false);
    }

    #endregion

    #region Debug Drawing

    /// <summary>
    /// Editor aid: draws a yellow sphere at the target point and a faint line to it.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(mTargetPosition, 0.25f);

        Gizmos.color = new Color(1, 1, 1, 0.25f);
        Gizmos.DrawLine(this.transform.position, mTargetPosition);
    }

    #endregion
}
