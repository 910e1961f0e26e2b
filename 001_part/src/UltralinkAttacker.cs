/*
 * Plays an Ultralink's attack on the player as a three-phase sequence driven from Update. The
 * Ultralink flies in to hover 6 units along the camera's forward, stays there while a timer runs
 * down, then backs away, fades and destroys itself. InitializeAsUltralink must be called before
 * the first Update, since it creates the model controller every phase uses and the starting point
 * that approach and departure lerp from. Game-over, pause, resume and device-shake notifications
 * are subscribed in Start and removed in OnDestroy. Shaking shortens the attack, and game over
 * cuts straight to departure.
 */
using System;
using UnityEngine;

public class UltralinkAttacker : MonoBehaviour {
    const float ULTRALINK_DISTANCE_TO_SCREEN = 6.0f;
    const float ULTRALINK_ATTACK_CONE_DEGREES = 45.0f;
    const float ULTRALINK_ATTACK_DURATION = 5.0f;
    const float SHAKE_MODIFIER = 1.5f;

    public enum AttackSequence {
        APPROACHING,
        ATTACKING,
        DEPARTING
    }

    public AudioClip attackIntroSound;
    public AudioClip attackImpactSound;
    public AudioClip attackLoopSound;
    public AudioClip attackOutroSound;

    AttackSequence mCurrentSequence = AttackSequence.APPROACHING;
    /// <summary>
    /// Seconds spent in the current phase, reset to 0 at each phase change.
    /// </summary>
    float mSequenceTime = 0;
    /// <summary>
    /// Seconds of attack left; shaking counts this down faster.
    /// </summary>
    float mAttackTimer = 0;

    // Target attack positions
    Vector3 mOriginalUltralinkPosition = Vector3.zero;
    Vector3 mAttackStartingPosition = Vector3.zero;
    Vector3 mAttackDestinationPosition = Vector3.zero;

    // Model pieces
    GameObject mModel = null;
    UltralinkModelController mModelController = null;

    // Ultralink data
    UltralinkType mType = UltralinkType.UNKNOWN;
    bool mCanStealth = false;

    /// <summary>
    /// Twice the last reported shake magnitude, kept until the next DeviceShake notification.
    /// </summary>
    float mShakeMagnitude = 0;

    private void Start() {
        mCurrentSequence = AttackSequence.APPROACHING;
        mSequenceTime = 0;

        // Compute our destination position
        mAttackDestinationPosition = Camera.main.transform.forward * ULTRALINK_DISTANCE_TO_SCREEN;

        Dispatch.Observe("GameOver", new System.Action<Notification>(OnGameOver));
        Dispatch.Observe("GamePause", new System.Action<Notification>(OnGamePause));
        Dispatch.Observe("GameResume", new System.Action<Notification>(OnGameResume));
        Dispatch.Observe("DeviceShake", new System.Action<Notification>(OnDeviceShake));
    }

    private void OnDestroy() {
        Dispatch.Remove("GameOver", new System.Action<Notification>(OnGameOver));
        Dispatch.Remove("GamePause", new System.Action<Notification>(OnGamePause));
        Dispatch.Remove("GameResume", new System.Action<Notification>(OnGameResume));
        Dispatch.Remove("DeviceShake", new System.Action<Notification>(OnDeviceShake));
    }
	
	private void Update() {
        // Only pause is checked, not Game.Running, so the departure still plays after game over.
        if(Game.Paused) {
            return;
        }

        mSequenceTime += Game.DeltaTime;

        switch(mCurrentSequence) {
            case AttackSequence.APPROACHING: {
                Appraching();
                break;
            }
            case AttackSequence.ATTACKING: {
                Attacking();
                break;
            }
            case AttackSequence.DEPARTING: {
                Departing();
                break;
            }
            default: {
                break;
            }
        }
	}

    public void OnGameOver(Notification notification) {
        EndAttack();
    }

    // Animate the ultralink flying towards the screen
    private void Appraching() {
        const float TRANSITION_TIME = 0.35f;

        // Play sound
        if(!IsSoundPlaying) {
            // Starts the intro clip only when nothing is playing, so it is not restarted every
            // frame.
            PlaySound(attackIntroSound);
        }

        // Visibility runs from 1 (hidden) to 0 (shown) over the first 0.175 s, while the position
        // lerps over the full 0.35 s. At t = 0.0875 the visibility is 0.5 and the lerp fraction is
        // 0.25.
        if(mSequenceTime <= TRANSITION_TIME) {
            // Compute our attack position slightly late so the camera can animate
            Vector3 attackPosition = Camera.main.transform.forward * ULTRALINK_DISTANCE_TO_SCREEN;
            Vector3 forward = -attackPosition;
            Quaternion rotation = Quaternion.LookRotation(forward);

            // Fade in the target
            mModelController.Visibility = 1.0f - (Mathf.Clamp(mSequenceTime, 0, TRANSITION_TIME*0.5f) / (TRANSITION_TIME*0.5f));

            // Get close
            this.transform.position = Vector3.Lerp(mAttackStartingPosition, attackPosition, Mathf.Clamp(mSequenceTime, 0, TRANSITION_TIME) / TRANSITION_TIME);

            // Animation, heading towards us
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rotation, Game.DeltaTime * 16);
        } else {
            // Kick off the end of the attack
            mCurrentSequence = AttackSequence.ATTACKING;
            mSequenceTime = 0;
            // The attack lasts 5 s of unshaken game time. The impact clip plays now, and Attacking
            // starts the looping clip once the impact clip finishes.
            mAttackTimer = ULTRALINK_ATTACK_DURATION;

            // Play sound
            StopSound();
            PlaySound(attackImpactSound);

            Notification.Emit(this, "UltralinkAttackLoopBegin");
        }

        // Start the animation - Ultralink should rushes towards us
        mModelController.PlayAnimation("Attack Intro");
    }

    // Move the ultralink in front of the camera during the loop
    private void Attacking() {
        // Keep us locked in front of the camera
        this.transform.position = Camera.main.transform.forward * ULTRALINK_DISTANCE_TO_SCREEN;
        // Facing -position turns the Ultralink back toward the world origin. The position is reset
        // every frame, so it stays in view as the camera turns.
        this.transform.rotation = Quaternion.LookRotation(-this.transform.position);

        // Make sure we're using our normal animation
        mModelController.CrossFadeAnimation("Attack Loop", 0.1f);
        
        // Play sound
        if(!IsSoundPlaying) {
            PlaySound(attackLoopSound, true);
        }

        // Count down our timer, shake effect makes time pass quicker
        mAttackTimer -= (1 + mShakeMagnitude * SHAKE_MODIFIER) * Game.DeltaTime;
        DebugConsole.Write("Attack Timer: " + Math.Round(mAttackTimer, 2));

        // We ran out of time - end the attack
        if(mAttackTimer <= 0) {
            EndAttack();
        }
    }

    /// <summary>
    /// Reached from the timer, or from GameOver in any phase. It moves to departure, swaps to the
    /// outro clip and emits the loop-end notification.
    /// </summary>
    private void EndAttack() {
        mCurrentSequence = AttackSequence.DEPARTING;
        mSequenceTime = 0;

        // Play sound
        StopSound();
        PlaySound(attackOutroSound);

        // Notification
        Notification.Emit(this, "UltralinkAttackLoopEnd");
    }

    // Animate the Ultralink backing away from the screen
    private void Departing() {
        const float TRANSITION_TIME = 1.0f;

        // Over the first 0.5 s of the 1 s departure, visibility returns from 0 to 1, fading the
        // model back to hidden.
        if(mSequenceTime <= TRANSITION_TIME) {
            // Fade out the target
            mModelController.Visibility = Mathf.Clamp(mSequenceTime, 0, TRANSITION_TIME*0.5f) / (TRANSITION_TIME*0.5f);

            // Slowly push the ultralink back to his starting position
            Vector3 targetPosition = mAttackStartingPosition;
            // Lerps from the current position each frame with a fraction that grows with time. It
            // eases toward the start point and lands exactly on it when the fraction reaches 1.
            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, Mathf.Clamp(mSequenceTime, 0, TRANSITION_TIME));
        } else {
            // Destroy the target
            Notification.Emit(this, "TargetEscaped");
            Destroy(this.gameObject);
        }

        // Play animation faster
        mModelController.CrossFadeAnimation("Attack Intro", 0.20f, true);
    }

    /// <summary>
    /// Set only when a pause actually stopped a playing clip, so resume restarts audio only in that
    /// case.
    /// </summary>
    bool WasSoundPlaying { get; set; }

    #region Pause Resume

    private void OnGamePause(Notification notification) {
        Debug.Log("UltralinkAttacker.OnGamePause: Stopping sounds/animations");
        
        // Pause animation
        mModelController.PauseAnimations();

        // Pause sound
        if(IsSoundPlaying) {
            WasSoundPlaying = true;
            this.gameObject.audio.Pause();
        }
    }

    private void OnGameResume(Notification notification) {
        Debug.Log("UltralinkAttacker.OnGameResume: Resuming sounds/animations");

        mModelController.ResumeAnimations();
        if(WasSoundPlaying) {
            WasSoundPlaying = false;
            this.gameObject.audio.Play();
        }
    }

    #endregion

    #region Play / Stop AudioClip

    private void PlaySound(AudioClip clip) {
        PlaySound(clip, false);
    }

    /// <summary>
    /// Every clip goes through this object's single AudioSource, so playing one replaces whatever
    /// clip was set before.
    /// </summary>
    private void PlaySound(AudioClip clip, bool loop) {
        this.gameObject.audio.clip = clip;
        this.gameObject.audio.loop = loop;
        this.gameObject.audio.Play();
    }

    private void StopSound() {
        this.gameObject.audio.Stop();
    }

    private bool IsSoundPlaying {
        get { return this.gameObject.audio.isPlaying; }
    }

    #endregion

    // Set object properties based off of parameter
    public void InitializeAsUltralink(Ultralink ultralink) {
        mModel = (GameObject)GameObject.Instantiate(ultralink.Behaviour.ModelPrefab, Vector3.zero, Quaternion.identity);
        mModel.transform.parent = this.transform;
        mModelController = mModel.GetComponent<UltralinkModelController>();

        mType = ultralink.Behaviour.Type;
        mCanStealth = ultralink.Behaviour.CanStealth;

        // Copies the Idle animation time from the roaming Ultralink, so the attacker's model
        // continues from the same pose.
        mModelController.animation["Idle"].time = ultralink.ModelController.animation["Idle"].time;
        // Starts fully hidden; Appraching fades it in.
        mModelController.Visibility = 1.0f;

        // Generate a starting position
        float degrees = ULTRALINK_ATTACK_CONE_DEGREES;
        // Adds random offsets of up to 45 degrees, in radians, to only the x and y of the camera's
        // forward. It then normalizes the vector and pushes the point out to 32 units.
        mAttackStartingPosition = (new Vector3(
            Camera.main.transform.forward.x + UnityEngine.Random.Range(-degrees, degrees) * Mathf.Deg2Rad,
            Camera.main.transform.forward.y + UnityEngine.Random.Range(-degrees, degrees) * Mathf.Deg2Rad,
            Camera.main.transform.forward.z)).normalized * 32.0f;
        this.transform.position = mAttackStartingPosition;
        this.transform.LookAt(Vector3.zero);

        // Scale to same size as base ultralink
        this.transform.localScale = ultralink.transform.localScale;
    }

    #region Device Shake

    /// <summary>
    /// Treats the sender as the shake detector and doubles its magnitude for the attack timer.
    /// </summary>
    public void OnDeviceShake(Notification notification) {
        DeviceShakeDetector shakeDetector = (DeviceShakeDetector)notification.Sender;

        float magnitude = shakeDetector.Magnitude;
        mShakeMagnitude = magnitude * 2f;
    }

    #endregion

    public UltralinkType Type {
        get { return mType; }
    }
}
