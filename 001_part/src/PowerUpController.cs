/*
 * Spawns power-up pickups on a per-level schedule. When "GameLevelLoaded" arrives, the live
 * power-ups are destroyed and the level's spawn definitions are copied into a pending queue. Each
 * frame, every pending definition whose Time has been reached by Game.TimeElapsed is instantiated
 * from the prefab for its type and removed from the queue. Spawned pickups are tracked until a
 * "PowerupCaptured" notification removes them. Start must run before the first level load, because
 * OnLevelLoaded clears mAwaitingSpawn without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpController : MonoBehaviour 
{
	public GameObject TimeExtensionPrefab;
	public GameObject TurboBlasterAmmoPrefab;
	public GameObject TractorBeamEnergyPrefab;
	
	private List<PowerUp> mPowerUps;
	private List<PowerupSpawnDefinition> mAwaitingSpawn;
	
	private void Start()
	{
		mPowerUps = new List<PowerUp>();
		mAwaitingSpawn = new List<PowerupSpawnDefinition>();
		
		Dispatch.Observe("GameLevelLoaded", OnLevelLoaded);
		Dispatch.Observe("PowerupCaptured", OnPowerUpCaptured);
	}
	
	private void OnDestroy() 
	{
		Dispatch.Remove("GameLevelLoaded", OnLevelLoaded);
		Dispatch.Remove("PowerupCaptured", OnPowerUpCaptured);
	}
	
	private void OnPowerUpCaptured(Notification notification)
	{	
		// The direct cast assumes the sender of every "PowerupCaptured" is a PowerUp; a sender of
		// another type makes the cast throw.
		PowerUp powerUp = (PowerUp)notification.Sender;
		
		if (powerUp != null && mPowerUps.Contains(powerUp))
		{
			mPowerUps.Remove(powerUp);
		}
	}
	
	public void OnLevelLoaded(Notification notification)
	{
		if (mPowerUps != null)
		{
			foreach (PowerUp pu in mPowerUps)
			{
				// Unity's overloaded equality treats destroyed objects as null, so pickups already
				// destroyed elsewhere are skipped.
				if (pu != null && pu.gameObject != null)
				{
					Destroy(pu.gameObject);
				}
			}
			
			mPowerUps.Clear();
		}
		else
		{
			mPowerUps = new List<PowerUp>();
		}
		
		// Clearing first drops any definitions from the previous level that never spawned.
		mAwaitingSpawn.Clear();
		foreach (PowerupSpawnDefinition def in Game.Level.PowerUps)
		{
			mAwaitingSpawn.Add(def);
		}
	}
	
	private void Update() 
	{
		if (mAwaitingSpawn.Count > 0)
		{
			// Spawned definitions are gathered here and removed in a second loop, because removing
			// from mAwaitingSpawn inside its own foreach would throw.
			List<PowerupSpawnDefinition> workList = new List<PowerupSpawnDefinition>();
			
			// Spawn any powerups that are ready
			foreach (PowerupSpawnDefinition def in mAwaitingSpawn)
			{
				// For example, a definition with Time 10 waits while the elapsed time is 9.9 and
				// spawns on the first frame it reaches 10.
				if (def.Time <= Game.TimeElapsed)
				{
					// A definition whose type has no prefab spawns nothing but is still dequeued,
					// so it is never retried.
					SpawnPowerUp(def);
					workList.Add(def);
				}
			}
			
			// Dequeue all of the spawned powerup definitions
			foreach (PowerupSpawnDefinition def in workList)
			{
				if (mAwaitingSpawn.Contains(def))
				{
					mAwaitingSpawn.Remove(def);
				}
			}			
		}
	}
	
	private void SpawnPowerUp(PowerupSpawnDefinition def)
	{
		GameObject prefab = null; 
		
		switch (def.Type)
		{
		case PowerUpType.TimeExtension:
			prefab = TimeExtensionPrefab;
			break;
			
		case PowerUpType.TurboBlasterAmmo:
			prefab = TurboBlasterAmmoPrefab;
			break;
			
		case PowerUpType.TractorBeamEnergy:
			prefab = TractorBeamEnergyPrefab;
			break;
		}
		
		if (prefab != null)
		{
			// The pickup is created at the world origin with no rotation; any placement is left to
			// the PowerUp component.
			GameObject powerUpObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			PowerUp powerUp = powerUpObj.GetComponent<PowerUp>();
			
			if (powerUp != null)
			{
				Debug.Log("PowerUpController.SpawnPowerUp: Spawned " + def.Type);
				// The pickup is tracked before it is initialized, so a level load destroys it even
				// if initialization does not finish.
				mPowerUps.Add(powerUp);
				powerUp.InitializeWithDefinition(def);
			}
			else
			{
				Debug.LogError("PowerUpController.SpawnPowerUp: Power Up does not contain the PowerUp component, destroying!");
				Destroy(powerUpObj);
			}
		}
	}
}
