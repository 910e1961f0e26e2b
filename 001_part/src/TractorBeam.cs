/*
 * Runs the lasso as a four-state machine: Fire moves it from RETRACTED to EXTENDING, Update moves
 * it on to EXTENDED and later RETRACTING and back, and End forces a retract. Every state change
 * goes through the State setter, which calls TransitionState for sounds, notifications, the fire
 * cooldown and the capture bar reset. While extended on a Target, the lasso drains energy and
 * pulls the target toward the camera until captureTime elapses and Capture is called. In every
 * other state, energy recovers. A tractor-energy power-up halves the drain until the next
 * "GameStarted".
 */
using UnityEngine;

public class TractorBeam : MonoBehaviour 
{
	/// <summary>
	/// At 0.2 per second, a full bar drains in 5 seconds (10 with the 0.5 modifier) and refills
	/// from empty in 5 seconds.
	/// </summary>
	private const float ENERGY_DEPLEATION_SPEED = 0.2f;
	private const float ENERGY_RECOVER_SPEED = 0.2f;
	
	public enum BeamState
	{
		/// <summary>
		/// Numbering from 1 means the field's default value 0 matches no named state until Start
		/// sets RETRACTED.
		/// </summary>
		RETRACTED = 1,
		EXTENDING,
		EXTENDED,
		RETRACTING,
	}
	
	private BeamState mBeamState;
	
	private LassoRenderer mLassoRenderer;
	
	public tk2dSprite orangeBarSprite;
	public GameObject energyBar;
	
	private OrangeBar mOrangeBar;
	private Target mTarget;
	
	public GameObject lassoContainer;
	
	public GameObject captureUltralinkEffectPrefab;
	
	private float mTargetTimer;
	
	public AudioClip lassoFireSound;
	public AudioClip lassoAttachSound;
	public AudioClip lassoRetractSound;
	public AudioClip lassoExtendedLoop;
	
	private float mFireDelay;
	private float mEnergyLevel;
	
	private float mEnergyDepletionModifier = 1.0f;
	
	private GameObject captureEffect;
	
	private void Start () 
	{
		mOrangeBar = orangeBarSprite.GetComponent<OrangeBar>();
		mLassoRenderer = lassoContainer.GetComponent<LassoRenderer>();
		
		mBeamState = BeamState.RETRACTED;
		
		mFireDelay = 0.0f;
		mEnergyLevel = 1.0f;
		
		Dispatch.Observe("PowerupCaptured", OnPowerUpCaptured);
		Dispatch.Observe("GameStarted", OnGameBegin);
	}
	
	private void OnDestroy() 
	{
		Dispatch.Remove("PowerupCaptured", OnPowerUpCaptured);
		Dispatch.Remove("GameStarted", OnGameBegin);
	}
	
	public void OnGameBegin(Notification notification)
	{
		mEnergyDepletionModifier = 1.0f;	
	}
	
	private void Update () 
	{
		// When the game stops mid-capture, only a fully extended lasso is forced to retract here.
		if (!Game.Running && State == BeamState.EXTENDED)
		{
			State = BeamState.RETRACTING;
		}
		
		UpdateEnergyBar();
		
		switch (State)
		{
		case BeamState.EXTENDING:
			// At 3 units per second, extension from 0 to 1 takes about a third of a second;
			// retraction at 5 takes about a fifth.
			mLassoRenderer.Extended = Mathf.MoveTowards(mLassoRenderer.Extended, 1.0f, Game.DeltaTime * 3.0f);
			if (Target != null)
			{
				Vector3 pos = Target.transform.position;
				// The lasso aims 4 units short of the target along the line from the camera; for a
				// target 10 units away, it aims 6 units from the camera.
				Vector3 shortPath = pos - (pos - Camera.main.transform.position).normalized * 4.0f;
				mLassoRenderer.Target = shortPath; 
			}
			else
			{
				mLassoRenderer.Target = Camera.main.transform.forward * 32.0f;
			}
			
			if (mLassoRenderer.IsFullyExtended)
			{
				State = BeamState.EXTENDED;
			}
			break;
			
		case BeamState.RETRACTING:
			mLassoRenderer.Extended = Mathf.MoveTowards(mLassoRenderer.Extended, 0.0f, Game.DeltaTime * 5.0f);
			
			if (mLassoRenderer.IsFullyRetracted)
			{
				State = BeamState.RETRACTED;
			}
			break;
			
		case BeamState.EXTENDED:
			// Energy is clamped to exactly 0 by DepleatEnergy, so an empty bar reliably triggers
			// the retract.
			if ((Target == null) || (mEnergyLevel == 0.0f))
			{
				// no target, retract the lasso
				State = BeamState.RETRACTING;
			}
			else 
			{
				float captureTime = 3.0f;
				
				if (Game.Level != null && Game.Level.ID < 30)
				{
					// Capture time grows with the level: level 0 gives 1 second, level 15 gives
					// 15/30*2+1 = 2 seconds, and level 30 or higher keeps 3 seconds.
					captureTime = ((Game.Level.ID / 30.0f) * 2.0f) + 1.0f;
				}
				
				if (captureEffect != null)
				{
					Bounds objBounds = Target.Bounds;
					
					captureEffect.transform.parent = Camera.main.transform;
	
					captureEffect.transform.position = Target.transform.position - new Vector3(0.0f, 0.5f, 0.0f);
				}
				
				Vector3 pos = Target.transform.position;
				Vector3 shortPath = pos - (pos - Camera.main.transform.position).normalized * 4.0f;
				
	
				Target.ShowDamageEffect(shortPath);
				
				mLassoRenderer.Target = shortPath;
				Target.BeingCaptured = true;
				
				Vector3 dest = Camera.main.transform.forward * 3.0f;
				
				// The lerp factor grows with mTargetTimer, so the pull is gentle at first and
				// stronger later.
				Target.transform.position = Vector3.Lerp(Target.transform.position, dest, (mTargetTimer / captureTime)*Game.DeltaTime);
								
				mTargetTimer += Game.DeltaTime;
				
				if (mTargetTimer >= captureTime)
				{
					Target.Capture();
					// Setting the field directly skips the Target setter, so the captured target's
					// BeingCaptured flag is not reset here.
					mTarget = null;
					State = BeamState.RETRACTING;
				}
				else
				{
					// Since mTargetTimer is below captureTime here, the segment is 1 to 4; for
					// example, timer 1.2 of 2 gives 0.6*4 = 2.4, truncated to 2, plus 1 gives 3.
					mOrangeBar.SetOrangeBar((int)((mTargetTimer / captureTime) * 4.0f) + 1);
				}
			}
			
			break;
		}
		
		mFireDelay = Mathf.MoveTowards(mFireDelay, 0.0f, Game.DeltaTime);
	}
	
	private void UpdateEnergyBar()
	{
		// Energy drains only while extended on a target; extended with no target, it neither
		// drains nor recovers.
		if (State == BeamState.EXTENDED)
		{
			if (Target != null)
			{
				DepleatEnergy();
			}
		}
		else
		{
			RecoverEnergy();
		}
		
		if (energyBar != null)
		{
			// The bar receives an integer from 0 to 10 by truncation; for example, 0.95 sends 9.
			energyBar.SendMessage("LassoPower", (int)(mEnergyLevel * 10.0f));
		}
	}
	
	public void RecoverEnergy()
	{
		mEnergyLevel += (Game.DeltaTime * ENERGY_RECOVER_SPEED);
		
		if (mEnergyLevel > 1.0f)
		{
			mEnergyLevel = 1.0f;
		}
	}
	
	public void DepleatEnergy()
	{
		mEnergyLevel -= (Game.DeltaTime * ENERGY_DEPLEATION_SPEED) * mEnergyDepletionModifier;
		
		if (mEnergyLevel < 0.0f)
		{
			mEnergyLevel = 0.0f;
		}
	}
	
	public void DepleatEnergy(float modifier)
	{
		mEnergyLevel -= (Game.DeltaTime * ENERGY_DEPLEATION_SPEED) * modifier;
		
		if (mEnergyLevel < 0.0f)
		{
			mEnergyLevel = 0.0f;
		}
	}
	
	public void Fire()
	{
		Debug.Log("TractorBeam.Fire");
		
		// Fire checks only the state; the post-retract cooldown is checked separately by CanFire.
		if (State == BeamState.RETRACTED)
		{
			State = BeamState.EXTENDING;
		}
	}
	
	public void End()
	{
		Debug.Log("TractorBeam.End");
		
		// From any state other than RETRACTED, the lasso switches to RETRACTING; when it is
		// already retracting, the setter sees no change.
		if (State != BeamState.RETRACTED && State != BeamState.RETRACTED)
		{
			State = BeamState.RETRACTING;
		}
	}
	
	public bool CanFire
	{
		get
		{
			// Exact comparison with zero works because MoveTowards lands exactly on its target.
			return (State == BeamState.RETRACTED && mFireDelay == 0.0f);
		}
	}
	
	public void OnPowerUpCaptured(Notification notification)
	{
		PowerUp powerUp = (PowerUp)notification.Sender;
		
		if (powerUp != null)
		{
			if (powerUp.type == PowerUpType.TractorBeamEnergy)
			{
				Debug.Log("TractorBeam.OnPowerUpCaptured: Caught an energy powerup, adding modifier.");
				// The modifier is set, not stacked, so several energy power-ups give the same 0.5
				// until OnGameBegin restores 1.
				mEnergyDepletionModifier = 0.5f;
			}
		}
	}
	
	private void TransitionState(BeamState from, BeamState to)
	{
		if (from == BeamState.RETRACTING && to == BeamState.RETRACTED)
		{
			// After a full retraction, Fire is blocked through CanFire for 0.5 seconds of game
			// time.
			mFireDelay = 0.5f;
		}

		if (from == BeamState.EXTENDED)
		{
			mOrangeBar.SetOrangeBar(0);	
			
			if (captureEffect != null)
			{
				Destroy(captureEffect);
				captureEffect = null;
			}
		}		
		
		if (to == BeamState.EXTENDING)
		{
			audio.PlayOneShot(lassoFireSound);
			lassoContainer.audio.Play();
		}
		
		if (to == BeamState.EXTENDED)
		{
			mTargetTimer = 0.0f;
			
			// play attach sound
			if (Target != null)
			{
				audio.PlayOneShot(lassoAttachSound);
				
				// Capture begins only when the lasso attaches to a target, but
				// "UltralinkCaptureEnd" is emitted on every retract, with or without one.
				Notification.Emit(this, "UltralinkCaptureBegin", Target);
			}
		}
		
		if (to == BeamState.RETRACTING)
		{
			// play retract sound
			Notification.Emit(this, "UltralinkCaptureEnd");
			
			audio.PlayOneShot(lassoRetractSound);
		}
		
		if (to == BeamState.RETRACTED)
		{
			lassoContainer.audio.Stop();
		}
	}
	
	private BeamState State
	{
		get 
		{ 
			return mBeamState; 
		}
		
		set 
		{ 
			// Assigning the current state does nothing, so TransitionState always receives a real
			// old and new pair.
			if (value != mBeamState) 
			{ 
				BeamState old = mBeamState;
				mBeamState = value; 
				
				TransitionState(old, value);
			} 
		}
	}
	
	public Target Target
	{
		get 
		{ 
			return mTarget; 
		}
		
		set 
		{ 
			// The previous target's BeingCaptured flag is cleared before it is replaced, and the
			// capture timer restarts for any new non-null target.
			if (Target != value) 
			{ 
				if (Target != null)
				{
					mTarget.BeingCaptured = false;
				}
				
				mTarget = value; 
				
				if (mTarget != null)
				{
					mTargetTimer = 0.0f;
				}
			}
		}
	}
}
