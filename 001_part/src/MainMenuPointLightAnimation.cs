using UnityEngine;

public class MainMenuPointLightAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		float newZ = this.transform.position.z;
		newZ += Time.deltaTime * 5f;
		
		// Moving at 5 units per second from -20 to 20 gives an 8 s loop. x and y are pinned to 0.
		if(newZ > 20f)
		{
			newZ = -20f;
		}
		
		this.transform.position = new Vector3(0f, 0f, newZ);
	}
}
