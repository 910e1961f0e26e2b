/*
 * Spins this object every frame about its three axes, with each speed given in degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour {
	private Transform myTransform;
	
	// rotation speed in degrees
	public float rotationSpeedX = 10.0f;
	public float rotationSpeedY = 10.0f;
	public float rotationSpeedZ = 10.0f;
	
	void Start () {
		myTransform = transform;
	}
	
	void Update () {	
		// Speeds are scaled by deltaTime, so 10 degrees per second at 0.02 s per frame turns 0.2
		// degrees.
		myTransform.Rotate(Time.deltaTime * rotationSpeedX, Time.deltaTime * rotationSpeedY, Time.deltaTime * rotationSpeedZ);
	}
}
