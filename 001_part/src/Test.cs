/*
 * Finds every object tagged Movie and works through its MoviePlayer. Awake hooks each player's
 * onFinished event so that the player's Path is logged when it finishes. OnGUI draws buttons that
 * play or stop all tagged movies, or load one of two demo scenes.
 */
using UnityEngine;

public class Test : MonoBehaviour {

    bool isPlaying = true;

    void Awake() {
        GameObject[] movies = GameObject.FindGameObjectsWithTag("Movie");

        foreach(GameObject go in movies) {
            MoviePlayer player = go.GetComponent<MoviePlayer>();
            // Every Movie-tagged object is expected to carry a MoviePlayer component.
            player.onFinished += OnFinished;
        }
    }

    void OnFinished(MoviePlayer sender) {
        Debug.Log(sender.Path + " has finished ");
    }

	void OnGUI() {
        if(GUI.Button(new Rect(0, 0, 100, 40), "Play")) {
            // The tags are queried again on each click, so movies added after Awake still play,
            // but they have no finish handler.
            GameObject[] movies = GameObject.FindGameObjectsWithTag("Movie");


            foreach(GameObject go in movies) {
                MoviePlayer player = go.GetComponent<MoviePlayer>();
                player.Play();
            }
        }

        if(GUI.Button(new Rect(0, 40, 100, 40), "Stop")) {
            GameObject[] movies = GameObject.FindGameObjectsWithTag("Movie");


            foreach(GameObject go in movies) {
                MoviePlayer player = go.GetComponent<MoviePlayer>();
                player.Stop();
            }
        }

        // Anchored to the bottom 30 pixels of the screen.
        if(GUI.Button(new Rect(0, Screen.height - 30, 100, 30), "Demo_2D")) {
            Application.LoadLevel("MoviePlayer_2D");
        }

        if(GUI.Button(new Rect(100, Screen.height - 30, 100, 30), "Demo_3D")) {
            Application.LoadLevel("MoviePlayer_3D");
        }
	}
}
