/*
 * A targetable power-up placed at a random point 32 units from the world origin that spins every
 * frame. It can start hidden and becomes visible only while it is the current target. Capture
 * increments the session count, emits POWERUP_CAPTURED and destroys the object.
 */
using UnityEngine;

public class PowerUp : Target {

	public PowerUpType type;
	public GameObject mesh;
	
	private bool mIsVisible;
	private bool mIsCurrentTarget;
	
	// Use this for initialization
	void Start () 
	{
		Dispatch.Observe(Message.TARGET_ACQUIRED, onTargetingSystemTargetAcquired);
		Dispatch.Observe(Message.TARGET_LOST, onTargetingSystemTargetLost);
		
		// Keeps the visibility that InitializeWithDefinition gave the mesh before this first frame.
		mIsVisible = mesh.renderer.enabled;
		mIsCurrentTarget = false;
	}
	
	void OnDestroy() {
		Dispatch.Remove(Message.TARGET_ACQUIRED, onTargetingSystemTargetAcquired);
		Dispatch.Remove(Message.TARGET_LOST, onTargetingSystemTargetLost);
	}
	
	// Update is called once per frame
	void Update () 
	{
		float r = 10 * Game.DeltaTime;
		transform.Rotate(r,r,r);
	}

	public void InitializeWithDefinition(PowerupSpawnDefinition def)
	{
		transform.position = UnityEngine.Random.onUnitSphere * 32;
		type = def.Type;

		mIsVisible = def.Visible;
		mesh.renderer.enabled = def.Visible;
	}
	
	public override void Capture() {
		Debug.Log("PowerUp.Capture: " + type);
		if(Game.Session != null) 
		{
			// The count rises before the emit, so GameFeatureUnlocker already sees the new total
			// when checking for 4.
			Game.Session.PowerUpsCaptured++;
		}
		Notification.Emit(this, Message.POWERUP_CAPTURED);
		Destroy(gameObject);
	}
	
	private void SetIsCurrentTarget(bool value)
	{
		// Once targeting ends the mesh returns to its spawn visibility rather than staying shown.
		if(value != mIsCurrentTarget)
		{
			mIsCurrentTarget = value;
			if(value)
			{
				mesh.renderer.enabled = true;
			}
			else
			{
				mesh.renderer.enabled = mIsVisible;	
			}
		}
	}
	
	public override Bounds Bounds
	{
		get
		{
			if(mesh != null)
			{
				return mesh.renderer.bounds;
			}
			
			// Without a mesh, it falls back to a unit box at the object's position.
			return new Bounds(transform.position, new Vector3(1.0f, 1.0f, 1.0f));
		}
	}
	
	public void onTargetingSystemTargetAcquired(Notification notification)
	{
		GameObject target = (GameObject)notification.Value;
		
		// Only the targeted power-up reacts, but TARGET_LOST resets every listening power-up.
		if(target != null && (target.GetInstanceID() == gameObject.GetInstanceID()))
		{
			SetIsCurrentTarget(true);
		}
	}
	
	public void onTargetingSystemTargetLost(Notification notification)
	{
		SetIsCurrentTarget(false);
	}
	
}
