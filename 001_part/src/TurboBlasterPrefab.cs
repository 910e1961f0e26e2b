/*
 * Removes its object 0.3 seconds after it spawns, which matches TurboBlasterDemo's spawn interval.
 */
using UnityEngine;

public class TurboBlasterPrefab : MonoBehaviour {
	void Start () {
		Destroy (gameObject, 0.3f);
	}
}
