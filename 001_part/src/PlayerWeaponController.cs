/*
 * Connects targeting and attack notifications to the player's TractorBeam and TurboBlaster. The
 * current Target, set by TARGET_ACQUIRED and cleared by TARGET_LOST, is pushed into both weapons
 * every frame. The weapons fire from the mouse in the editor or through the public fire methods.
 * Attack begin and end lock the controls, and the attack loop drains tractor beam energy. On level
 * load, the turbo button is enabled from level 15 onward.
 */
using UnityEngine;

public class PlayerWeaponController : MonoBehaviour
{	
	private TractorBeam mTractorBeam;
	private TurboBlaster mTurboBlaster;
	
	/// <summary>
	/// True between ULTRALINK_ATTACK_LOOP_BEGIN and ULTRALINK_ATTACK_LOOP_END.
	/// </summary>
	private bool mIsBeingAttacked;

	public GameObject leftFireButton;
	public GameObject leftFireButtonInactive;
	public GameObject rightFireButton;
	
	// Target we want to lockon
	
	private Target mTarget;
	
	/// <summary>
	/// False between ULTRALINK_ATTACK_BEGIN and ULTRALINK_ATTACK_END. It blocks target updates and
	/// every firing path.
	/// </summary>
	private bool mControlsEnabled;

	// Use this for initialization
	void Start () 
	{
		mTractorBeam = GetComponent<TractorBeam>();
		mTurboBlaster = GetComponent<TurboBlaster>();
		mControlsEnabled = true;
		mIsBeingAttacked = false;

		//enable powerup if appropriate
		Dispatch.Observe("GameLevelLoaded", OnLevelLoaded);		

		//handle target acquisition messages
		Dispatch.Observe(Message.TARGET_ACQUIRED, onTargetingSystemTargetAcquired);
		Dispatch.Observe(Message.TARGET_LOST, onTargetingSystemTargetLost);
		
		Dispatch.Observe(Message.ULTRALINK_ATTACK_BEGIN, OnUltralinkAttackBegin);
		Dispatch.Observe(Message.ULTRALINK_ATTACK_END, OnUltralinkAttackEnd);
		Dispatch.Observe(Message.ULTRALINK_ATTACK_LOOP_BEGIN, OnUltralinkAttackLoopBegin);
		Dispatch.Observe(Message.ULTRALINK_ATTACK_LOOP_END, OnUltralinkAttackLoopEnd);
	}
	
	void OnDestroy() {
		Dispatch.Remove("GameLevelLoaded", OnLevelLoaded);		

		//handle target acquisition messages
		Dispatch.Remove(Message.TARGET_ACQUIRED, onTargetingSystemTargetAcquired);
		Dispatch.Remove(Message.TARGET_LOST, onTargetingSystemTargetLost);
		
		Dispatch.Remove(Message.ULTRALINK_ATTACK_BEGIN, OnUltralinkAttackBegin);
		Dispatch.Remove(Message.ULTRALINK_ATTACK_END, OnUltralinkAttackEnd);
		Dispatch.Remove(Message.ULTRALINK_ATTACK_LOOP_BEGIN, OnUltralinkAttackLoopBegin);
		Dispatch.Remove(Message.ULTRALINK_ATTACK_LOOP_END, OnUltralinkAttackLoopEnd);
	}
	
	public void OnLevelLoaded(Notification notification) 
	{
		// Levels 1 to 14 show the inactive button and level 15 and up show the active one.
		if(Game.Level.ID >= 15) 
		{
			Debug.Log("PlayerWeaponController.Start: Turbo blaster is unlocked!");
			leftFireButton.SetActive(true);
			leftFireButtonInactive.SetActive(false);
		}
		else 
		{
			Debug.Log("PlayerWeaponController.Start: Turbo blaster is not unlocked yet!");
			leftFireButton.SetActive(false);
			leftFireButtonInactive.SetActive(true);
		}
	}
	

	void Update () 
	{
		// The drain runs before the Running and controls check, so it continues while controls are
		// locked or the game is not running.
		if(mIsBeingAttacked) 
		{
			// reduce tractor beam energy while being attacked
			mTractorBeam.DepleatEnergy(2f);
		}
		
		// Returning early leaves both weapons holding the last target they received.
		if(!Game.Running || !mControlsEnabled)
		{
			return;	
		}
		
		if(mTractorBeam != null) {
			mTractorBeam.Target = mTarget;
		}
		
		if(mTurboBlaster != null) {
			mTurboBlaster.Target = mTarget;
		}
		
		
		// Held buttons fire on every frame that CanFire allows: right mouse fires the tractor beam
		// and left mouse fires the turbo blaster.
		if(Application.isEditor)
		{
			if(mTractorBeam != null && Input.GetMouseButton(1) && mTractorBeam.CanFire) {
				mTractorBeam.Fire();
			}
			if(mTurboBlaster != null && Input.GetMouseButton(0) && mTurboBlaster.CanFire) {
				mTurboBlaster.Fire();
			}
		}
	}
	
	public void BeginFireTractorBeam()
	{
		if(mTractorBeam != null && Game.Running && mControlsEnabled && mTractorBeam.CanFire)
		{
			mTractorBeam.Fire();
		}
	}
	
	public void EndFireTractorBeam()
	{
		
	}
	
	public void FireTurboBlaster()
	{
		if(mTurboBlaster != null && Game.Running && mControlsEnabled && mTurboBlaster.CanFire)
		{
			mTurboBlaster.Fire();
		}
	}
	
	public void OnUltralinkAttackBegin(Notification notification) 
	{
		mControlsEnabled = false;
	}
	
	public void OnUltralinkAttackEnd(Notification notification) 
	{
		mControlsEnabled = true;
	}

	public void OnUltralinkAttackLoopBegin(Notification notification) 
	{
		Debug.Log("PlayerWeaponController.OnUltralinkAttackLoopBegin");
		mIsBeingAttacked = true;
	}
	
	public void OnUltralinkAttackLoopEnd(Notification notification) 
	{
		Debug.Log("PlayerWeaponController.OnUltralinkAttackLoopEnd");		
		mIsBeingAttacked = false;
	}

	private void onTargetingSystemTargetAcquired(Notification notification)
	{
		// A null value throws NullReferenceException here. An object without a Target component
		// sets mTarget to null.
		mTarget = ((GameObject)notification.Value).GetComponent<Target>();
	}
	
	
	private void onTargetingSystemTargetLost(Notification notification)
	{
		mTarget = null;
	}
	
	public Target Target
	{
		get { return mTarget; }
	}
	
}
