using UnityEngine;

/// <summary>
/// A full-width overlay that pulses while an attack loop runs and fades out afterwards.
/// </summary>
public class PlayerDamageIndicator : MonoBehaviour
{
	public GameObject damageIndicator;
	private tk2dSprite sprite;
	public Camera hudCamera;
	private float screenWidth;
	
	private bool ShowDamage
	{
		get;set;
	}
		
	// Use this for initialization
	void Start ()
	{				
		if(damageIndicator != null)
		{
			sprite = damageIndicator.GetComponent<tk2dSprite>();
		}
		
		// get screen width in worldspace coordinates
		if(hudCamera) {
			// The horizontal distance across the middle of the viewport at depth 1 gives the
			// screen width in world units.
			var bottom = hudCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.5f, 1.0f));
			var top = hudCamera.ViewportToWorldPoint(new Vector3(1.0f, 0.5f, 1.0f));
			screenWidth = top.x - bottom.x;
		}
		
		// scale damage indicator to as wide as the screen
		
		Debug.Log("ScreenWidth:" + screenWidth);
		
		if(sprite != null)
		{
			// The value 6.6 divides width into sprite scale, presumably the sprite's own width at
			// scale 1, so the overlay spans the screen. Without hudCamera, the width stays 0.
			sprite.scale = new Vector3(screenWidth / 6.6f, 1.5f, 1);
		}
		
		Dispatch.Observe("UltralinkAttackLoopBegin", OnUltralinkAttackLoopBegin);
		Dispatch.Observe("UltralinkAttackLoopEnd", OnUltralinkAttackLoopEnd);
	}
	
	void OnDestroy() {
		Dispatch.Remove("UltralinkAttackLoopBegin", OnUltralinkAttackLoopBegin);
		Dispatch.Remove("UltralinkAttackLoopEnd", OnUltralinkAttackLoopEnd);
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if(damageIndicator == null)
		{
			return;	
		}
		
		// Assumes sprite was found whenever damageIndicator is set.
		Color color = sprite.color;
		
		// fade damage indicator in when being attacked
		if(ShowDamage)
		{
			// Pulses alpha between 0.5 and 1, a full cycle every half second of game time.
			color.a = Mathf.PingPong(Game.TimeElapsed * 2, 0.5f) + 0.5f;
		}
		else // or fade it out when not being attacked
		{
			// Fades out at four alpha units per second, so it goes from 1 to 0 in a quarter
			// second.
			color.a = Mathf.MoveTowards(color.a, 0, Game.DeltaTime * 4);
		}
		
		sprite.color = color;
		
		// optimize by not rendering with a completely transparent damage indicator
		if(color.a < 0.1)
		{
			damageIndicator.renderer.enabled = false;
		}
		else
		{
			damageIndicator.renderer.enabled = true;
		}
	}
	
	public void OnUltralinkAttackLoopBegin(Notification notification) 
	{
		ShowDamage = true;
	}
	
	public void OnUltralinkAttackLoopEnd(Notification notification) 
	{
		ShowDamage = false;
	}
}
