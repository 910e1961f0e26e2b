/*
 * Subscribes to the finish event of every MoviePlayer on objects tagged Movie. When any movie
 * ends, it sends ButtonPress with code 4.2.1 to the object named MenuMCP.
 */
using UnityEngine;

public class MovieController : MonoBehaviour
{
	private bool isPlaying = true;
	private GameObject menuMCP;
	
	private void Awake ()
	{		
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Movie");
		foreach(GameObject obj in objs)
		{
			MoviePlayer moviePlayer = obj.GetComponent<MoviePlayer>();
			moviePlayer.onFinished += OnFinished;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		menuMCP = GameObject.Find ("MenuMCP");
	}

	void OnFinished(MoviePlayer sender)
	{
        if (menuMCP) {
		    menuMCP.SendMessage ("ButtonPress", "4.2.1");
        }
	}
}
