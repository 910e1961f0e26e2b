/*
 * Plays a randomly picked soundFx clip, then destroys its object after one second.
 */
using UnityEngine;
using System.Collections;

public class BlasterHit : MonoBehaviour {
	public AudioClip[] soundFx;

	IEnumerator Start () {
		// Rounding a value in [-0.49, Length-0.51] gives an index from 0 to Length-1.
		int index = Mathf.RoundToInt(Random.Range(-0.49f, soundFx.Length -.51f));
		
		audio.clip = soundFx[index];
		audio.Play();

		yield return new WaitForSeconds (1);

		Destroy(gameObject);
	}
}
