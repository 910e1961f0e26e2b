using UnityEngine;

public class Rotate : MonoBehaviour {
	
	public Vector3 _axis = Vector3.right;						// Axis to rotate around
	public float _speed = 20.0f;								// Speed of rotation
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Scaling by deltaTime makes _speed degrees per second at any frame rate.
		transform.Rotate(_axis, _speed * Time.deltaTime);
	}
}
