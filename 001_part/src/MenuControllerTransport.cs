/*
 * Shows a panel that carries a movie object. The movie's renderer stays hidden while the panel
 * clip plays, then after delay it is revealed, plays its show clip and is sent Play. Hiding plays
 * the movie's hide clip first. Without movieTexture, neither sequence runs and the panel stays
 * active.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerTransport : MonoBehaviour {
	
	public GameObject movieTexture;
	
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu() {
		if(movieTexture) {
			// Keeps the movie out of view while the panel's own show clip plays.
			movieTexture.renderer.enabled = false;
			
			// Animation
			if(showAnimation != string.Empty) {
				animation.Play(showAnimation);
			}
			
			yield return new WaitForSeconds(delay);
			movieTexture.renderer.enabled = true;
			movieTexture.animation.Play("ShowMovieAnimation");

			movieTexture.SendMessage("Play", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	IEnumerator HideMenu() {
		if(movieTexture) {
			movieTexture.animation.Play("HideMovieAnimation");
			yield return new WaitForSeconds(0.2f);
			if(hideAnimation != string.Empty) {
				animation.Play(hideAnimation);
			}
			yield return new WaitForSeconds(0.1f);
			gameObject.SetActive(false);
		}
	}
}
