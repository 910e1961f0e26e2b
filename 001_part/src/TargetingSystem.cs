/*
 * Drives the HUD targeting display. Each frame while the game runs unpaused, it collects every
 * object tagged "Target" and points off-screen arrows at them. It then sphere-casts along the
 * camera's forward direction to pick the locked target, and eases the crosshair and three rings
 * toward it, tinting them for the current state. Below level 8 a single arrow follows the target
 * nearest the view direction. From level 8 on, one arrow per slot up to MaxTargetCount is used,
 * with the nearest target highlighted. SetTarget is the only place the lock changes, and it
 * broadcasts "TargetLost" and "TargetAcquired" and plays the acquire sound.
 */
using UnityEngine; 

public class TargetingSystem : MonoBehaviour 
{
	public GameObject targetingArrowPrefab;
	
	/// <summary>
	/// Holds one arrow in CLOSEST mode, or MaxTargetCount arrows in ALL mode; rebuilt on each
	/// "GameStarted".
	/// </summary>
	private GameObject[] mTargetingArrows;
	
	//  - Finds target
	//  - Controls the target bracket effects
	//  - Controls the weapon aiming system

	private TrackingMode mTrackingMode;

	public GameObject hudArrowContainer;
	
	public GameObject targetingCircleX;
	public GameObject targetingCircleY;
	public GameObject targetingCircleZ;
	
	private float mTargetingCircleXTargetAngle = 0.0f;
	private float mTargetingCircleYTargetAngle = 0.0f;
	private float mTargetingCircleZTargetAngle = 0.0f;
	
	public GameObject crosshair;
	
	public Camera mainCamera;
	public Camera hudCamera;
	
	public LayerMask layerMask;
	
	public AudioClip targetAcquiredSound;
	
	private GameObject mTarget;

	private enum TrackingMode
	{
		CLOSEST,
		ALL,
	}
	
	private void Start() 
	{		
		Dispatch.Observe("GameStarted", OnGameBegin);
		Dispatch.Observe("GameOver", OnGameOver);
	}
	
	private void OnDestroy() 
	{
		Dispatch.Remove("GameStarted", OnGameBegin);
		Dispatch.Remove("GameOver", OnGameOver);
	}
	
	public void OnGameBegin(Notification notification)
	{
		// For example, level 7 uses a single arrow, while level 8 and above get one arrow per
		// possible target.
		if (Game.Level.ID >= 8)
		{
			mTrackingMode = TrackingMode.ALL;
		}
		else
		{
			mTrackingMode = TrackingMode.CLOSEST;
		}

		// Arrows from the previous game are destroyed before the array is replaced, so repeated
		// games do not pile up HUD objects.
		if (mTargetingArrows != null)
		{
			for (int i = 0; i < mTargetingArrows.Length; i++)
			{
				Destroy(mTargetingArrows[i]);
			}
		}
		
		if (mTrackingMode == TrackingMode.ALL)
		{
			mTargetingArrows = new GameObject[Game.Level.MaxTargetCount];
		}
		else
		{
			mTargetingArrows = new GameObject[1];
		}
		
		for (int i = 0; i < mTargetingArrows.Length; i++)
		{
			mTargetingArrows[i] = SpawnTargetingArrow();
		}
	}
	
	public void OnGameOver(Notification notification)
	{
		SetTarget(null);
	}
	
	private GameObject SpawnTargetingArrow()
	{
		// The arrow is placed at world z 0.6; assigning the parent afterwards keeps that world
		// position.
		GameObject arrow = (GameObject)Instantiate(targetingArrowPrefab, new Vector3(0.0f, 0.0f, 0.6f), Quaternion.identity);
		arrow.transform.parent = hudArrowContainer.transform;
		
		return arrow;
	}
	
    /// <summary>
    /// Finds the parent by tag.
    /// </summary>
    /// <returns>
    /// The parent by tag.
    /// </returns>
    /// <param name='t'>
    /// T.
    /// </param>
    /// <param name='tag'>
    /// Tag.
    /// </param>
	private GameObject FindParentWithTag(Transform t, string tag) 
	{
	    // The search starts at t itself, so a transform that already carries the tag is returned
	    // as is; reaching the root without a match gives null.
	    while (t != null && t.gameObject.tag != tag) 
		{
	        t = t.parent;
	    }
	    // Casting a Unity object to bool is Unity's existence check, so a destroyed object also
	    // yields null.
	    if((bool)t && (bool)(t.gameObject))
		{
	        return t.gameObject;
	    }
	   
	    return null;
	}
	
    /// <summary>
    /// Finds the parent with tag.
    /// </summary>
    /// <returns>
    /// The parent with tag.
    /// </returns>
    /// <param name='go'>
    /// Go.
    /// </param>
    /// <param name='tag'>
    /// Tag.
    /// </param>
	private GameObject FindParentWithTag(GameObject go, string tag)
	{
		return FindParentWithTag(go.transform, tag);
	}
	
	private void Update() 
	{
		if (!Game.Running || Game.Paused)
		{
			return;	
		}
		
		// update hud arrows
		GameObject[] targets = GameObject.FindGameObjectsWithTag("Target");
		// The nearest target by angle is needed in both modes: it is what CLOSEST tracks and what
		// ALL highlights.
		GameObject closestTarget = GetClosestTargetByAngle(targets);
		
		if (mTrackingMode == TrackingMode.CLOSEST)
		{
			if (closestTarget)
			{
				PointHUDArrowTowardsTarget(mTargetingArrows[0], closestTarget);
			}
			else
			{
				// With no targets, passing null hides the single arrow.
				PointHUDArrowTowardsTarget(mTargetingArrows[0], null);
			}
		}
		else
		{
			for (int i = 0; i < mTargetingArrows.Length; i++)
			{
				// Arrow i follows targets[i]; when there are more targets than arrows, the extra
				// targets get no arrow, and surplus arrows are hidden.
				if (i < targets.Length)
				{
					PointHUDArrowTowardsTarget(mTargetingArrows[i], targets[i]);
					
					Transform arrowGraphics = mTargetingArrows[i].transform.Find("Arrow Graphics");
					tk2dSprite arrowSprite = arrowGraphics.gameObject.GetComponent<tk2dSprite>();
					
					// The arrow on the nearest target is drawn at full size and opacity; the
					// others at half size and 25% alpha.
					if (targets[i] == closestTarget)
					{
						arrowGraphics.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						arrowSprite.color = Color.white;
					}
					else
					{
						arrowGraphics.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						arrowSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
					}
				}
				else
				{
					PointHUDArrowTowardsTarget(mTargetingArrows[i], null);
				}
			}	
		}
			
		// caputre ultralinks that the weapon is hovering over
		
		Vector3 fwd = mainCamera.transform.forward;
		
		Debug.DrawRay(transform.position, fwd*20, Color.green);
		
		RaycastHit hit;
		// The sphere has radius 2, starts at the world origin and has unlimited range, filtered by
		// layerMask. A hit on an object without the Target tag leaves the current lock unchanged;
		// only a complete miss clears it.
		if (Game.Running && Physics.SphereCast(new Vector3(0.0f, 0.0f, 0.0f), 2.0f, fwd, out hit, Mathf.Infinity, layerMask.value))
		{
			GameObject obj = hit.collider.transform.gameObject;
			if (obj && obj.tag == "Target")
			{
				SetTarget(obj);
			}
		}
		else
		{
			SetTarget(null);
		}
		
		UpdateTargetingCircles();
		UpdateCrosshair();
		UpdateColors();
	}
	
	private void UpdateTargetingCircles()
	{
		// With no lock, the rings follow the main camera's Euler angles, the third ring at ten
		// times its Z angle so it turns further. With a lock, all three settle at zero rotation.
		// Every rotation is about the HUD camera's forward axis.
		if (mTarget == null)
		{
			mTargetingCircleXTargetAngle = Camera.main.transform.eulerAngles.x; 
			mTargetingCircleYTargetAngle = Camera.main.transform.eulerAngles.y;
			mTargetingCircleZTargetAngle =  Camera.main.transform.eulerAngles.z * 10.0f;
		}
		else
		{
			mTargetingCircleXTargetAngle = 0.0f; 
			mTargetingCircleYTargetAngle = 0.0f;
			mTargetingCircleZTargetAngle = 0.0f;
		}

		Quaternion targetXRotation = Quaternion.AngleAxis(mTargetingCircleXTargetAngle, hudCamera.transform.forward);
		Quaternion targetYRotation = Quaternion.AngleAxis(mTargetingCircleYTargetAngle, hudCamera.transform.forward);
		Quaternion targetZRotation = Quaternion.AngleAxis(mTargetingCircleZTargetAngle, hudCamera.transform.forward);
		
		// This caps each ring's turn at 360 degrees per second of game time.
		float angleChange = Game.DeltaTime * 360.0f;
		
		targetingCircleX.transform.rotation = Quaternion.RotateTowards(targetingCircleX.transform.rotation, targetXRotation, angleChange);
		targetingCircleY.transform.rotation = Quaternion.RotateTowards(targetingCircleY.transform.rotation, targetYRotation, angleChange);
		targetingCircleZ.transform.rotation = Quaternion.RotateTowards(targetingCircleZ.transform.rotation, targetZRotation, angleChange);
	}
	
	private void UpdateColors()
	{
		Color standByColor = new Color(0.47f, 0.75f, 0.26f, 1.0f);
		Color searchingColor = new Color(1.0f, 0.56f, 0.0f, 1.0f);
		Color foundColor = new Color(1.0f, 0.1f, 0.0f, 1.0f);
		
		// Found and standby colours are applied to the crosshair and all three rings; only whether
		// mTarget is set decides which.
		tk2dSprite crossHairColor = crosshair.GetComponent<tk2dSprite>();
		tk2dSprite targetingCircleXColor = targetingCircleX.GetComponent<tk2dSprite>();
		tk2dSprite targetingCircleYColor = targetingCircleY.GetComponent<tk2dSprite>();
		tk2dSprite targetingCircleZColor = targetingCircleZ.GetComponent<tk2dSprite>();
		
		if (mTarget != null)
		{
			crossHairColor.color = foundColor;
			targetingCircleXColor.color = foundColor;
			targetingCircleYColor.color = foundColor;
			targetingCircleZColor.color = foundColor;
		}
		else
		{
			crossHairColor.color = standByColor;
			targetingCircleXColor.color = standByColor;
			targetingCircleYColor.color = standByColor;
			targetingCircleZColor.color = standByColor;
		}
	}
	
	private void UpdateCrosshair()
	{
		tk2dSprite sprite = crosshair.GetComponent<tk2dSprite>();
		
		if (mTarget != null)
		{
			// The target's position in main-camera space is scaled down and pinned to a fixed
			// depth. For example, camera-local (10, 5, 30) gives a crosshair goal of (4, 2, 0.3)
			// and a ring goal of (1, 0.5, 2.1).
			Vector3 objCenter = mainCamera.transform.worldToLocalMatrix.MultiplyPoint(mTarget.transform.position) * 0.4f;
			objCenter.z = 0.3f;
			
			// The crosshair and the first ring move at most 5 units per second of game time toward
			// their goals.
			crosshair.transform.position = Vector3.MoveTowards(crosshair.transform.position, objCenter, Game.DeltaTime * 5.0f);
			
			objCenter = new Vector3(objCenter.x * 0.25f, objCenter.y * 0.25f, 2.1f);
			
			targetingCircleX.transform.position = Vector3.MoveTowards(targetingCircleX.transform.position, objCenter, Game.DeltaTime * 5.0f);
			// The second and third rings copy the first ring's position, so all three stay
			// concentric.
			targetingCircleY.transform.position = targetingCircleX.transform.position;
			targetingCircleZ.transform.position = targetingCircleX.transform.position;
		}
		else
		{
			crosshair.transform.position = Vector3.MoveTowards(crosshair.transform.position, new Vector3(0.0f, 0.0f, 0.3f), Game.DeltaTime * 5.0f);
			
			targetingCircleX.transform.position = Vector3.MoveTowards(targetingCircleX.transform.position, new Vector3(0.0f, 0.0f, 0.3f), Game.DeltaTime * 5.0f);
			targetingCircleY.transform.position = targetingCircleX.transform.position;
			targetingCircleZ.transform.position = targetingCircleX.transform.position;
		}
	}
	
	private void SetTarget(GameObject target)
	{
		// Work happens only on a change, so the sound and notifications fire once per switch.
		// Switching straight from one target to another emits "TargetLost" and then
		// "TargetAcquired".
		if (target != mTarget)
		{
			if (mTarget)
			{
				audio.Stop();
				Dispatch.Broadcast(Notification.Create(this, "TargetLost"));
			}
			
			mTarget = target;
			
			if (mTarget)
			{
				// The acquire sound is skipped while the source is already playing, so rapid
				// switches do not stack clips.
				if (!audio.isPlaying)
				{
					audio.PlayOneShot(targetAcquiredSound);
				}
				Dispatch.Broadcast(Notification.Create(this, "TargetAcquired", mTarget));	
			}	
		}
	}
	
    /// <summary>
    /// Points the HUD arrow towards target.
    /// </summary>
    /// <param name='arrow'>
    /// Arrow.
    /// </param>
    /// <param name='ul'>
    /// Ul.
    /// </param>
	private void PointHUDArrowTowardsTarget(GameObject arrow, GameObject ul)
	{
		if (arrow != null)
		{
			// Each arrow must have a child named "Arrow Graphics"; Transform.Find returns null
			// without it, and the .gameObject access then throws.
			GameObject arrowGraphics = arrow.transform.Find("Arrow Graphics").gameObject;
			
			if (ul != null)
			{
				Matrix4x4 mat = mainCamera.transform.worldToLocalMatrix;
				Vector3 objCenter = mat.MultiplyPoint(ul.transform.position);
				
				Vector3 dirToObject = objCenter - arrow.transform.position;
				// The angle is measured in the camera-space XY plane; for example, a target
				// straight above the arrow gives 90 degrees.
				float angle = Mathf.Atan2(dirToObject.y, dirToObject.x) * Mathf.Rad2Deg;
				
				arrowGraphics.renderer.enabled = true;
				arrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				
				// The graphic gets its own angle, taken from the target toward 2.2 times the
				// graphic's position, so it can aim differently from its parent arrow.
				Vector3 arrowEdge = (objCenter - (arrowGraphics.transform.position * 2.2f)); 
				
				float arrowAngle = Mathf.Atan2(arrowEdge.y, arrowEdge.x) * Mathf.Rad2Deg;
				
				arrowGraphics.transform.rotation = Quaternion.AngleAxis(arrowAngle, Vector3.forward);
			}
			else
			{
				arrowGraphics.renderer.enabled = false;
			}
		}
	}
	
	private GameObject GetClosestTargetByDistance(GameObject[] ultralinks)
	{
		float shortestDist = float.PositiveInfinity;
		GameObject closestObj = null;
		
		// An empty array returns null; on ties, the earliest object wins because the comparison is
		// strict.
		foreach (GameObject obj in ultralinks)
		{
			Vector3 delta = obj.transform.position - transform.position;
			float dist = delta.magnitude;
			
			if (dist < shortestDist)
			{
				shortestDist = dist;
				closestObj = obj;
			}
		}
		return closestObj;
	}
	
	private GameObject GetClosestTargetByAngle(GameObject[] ultralinks)
	{
		float nearestAngle = float.PositiveInfinity;
		GameObject closestObj = null;
		
		foreach (GameObject obj in ultralinks)
		{
			Vector3 delta = obj.transform.position - transform.position;
			
			// Vector3.Angle gives 0 to 180 degrees between the direction from this object to the
			// target and the camera's forward direction.
			float angle = Vector3.Angle(delta, mainCamera.transform.forward);
			
			if (angle < nearestAngle)
			{
				nearestAngle = angle;
				closestObj = obj;
			}
		}
		
		return closestObj;
	}
	
	private GameObject GetCurrentTarget()
	{
		return mTarget;
	}
}
