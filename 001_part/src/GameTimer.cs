/*
 * Shows the level's remaining time as seconds and centiseconds. Below 10 seconds it alternates
 * green and yellow every half second. Below 5 seconds it plays the attached audio while the game
 * is running and unpaused.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	private TextMesh mMesh;
		
	// Use this for initialization
	void Start () 
	{
		mMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () 
	{		
		// For example, a duration of 60 and 47.25 elapsed leaves 12.75, so seconds is 12,
		// centiseconds is 75, and the text is "12:75".
		int seconds = (int)(Game.Level.Duration - Game.TimeElapsed);
		int centiseconds = (int)((Game.Level.Duration - Game.TimeElapsed - seconds) * 100);
		mMesh.text = (seconds < 10 ? "0" : string.Empty) + seconds + ":" + (centiseconds < 10 ? "0" : string.Empty) + centiseconds;

		if(seconds < 10 && seconds > 0)
		{
			if(Game.TimeElapsed % 1 < 0.5)
			{
				mMesh.color = new Color(0.329f, 0.9f, 0.35f);
			}
			else
			{
				mMesh.color = Color.yellow;
			}
		}
		else
		{
			mMesh.color = new Color(0.329f, 0.9f, 0.35f);
		}
		
		if(seconds < 5 && seconds > 0 && !audio.isPlaying && Game.Running && !Game.Paused)
		{
			audio.Play();
		}
	}
}
