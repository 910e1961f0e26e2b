using UnityEngine;
using System.Collections;

public class TurboBlasterDemo : MonoBehaviour {
public GameObject prefab;


	void Start () {
	StartCoroutine(Fire());
	}
	
	IEnumerator Fire() {
		
		// Spawns a shot every 0.3 s until this object is deactivated or destroyed.
		while (true) {
			var clone = (GameObject)Instantiate(prefab, new Vector3(0f,0f,0f), Quaternion.identity);
			
			
			//reset beam to be directly in front of camera at all times
			clone.transform.parent = Camera.main.transform;
			clone.transform.position = Camera.main.transform.position;
			
			// Identity local rotation aims the shot along the camera's forward axis.
			clone.transform.localRotation = Quaternion.identity; 
			
			yield return new WaitForSeconds (0.3f);
		}
	}
}
