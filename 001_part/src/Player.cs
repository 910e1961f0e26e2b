/*
 * On start, looks up the PlayerWeaponController and TractorBeam on the same GameObject.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	private PlayerWeaponController mWeaponController;
	private TractorBeam mTractorBeam;
	
	// Use this for initialization
	void Start () 
	{
		mWeaponController = GetComponent<PlayerWeaponController>();
		mTractorBeam = GetComponent<TractorBeam>();
	}
	
	void OnDestroy()
	{
	}
}
