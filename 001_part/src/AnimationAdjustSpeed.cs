/*
 * On start, sets the Idle animation's playback speed and its starting time offset.
 */
using UnityEngine;

public class AnimationAdjustSpeed : MonoBehaviour {
	public float idleAnimationSpeed;
	public float startPoint;


	void Start () {

		animation["Idle"].speed = idleAnimationSpeed;
		animation["Idle"].time = startPoint;
	}
}
