/*
 * Shows a coupon by spawning a copy of the couponImage prefab under this panel. The copy is kept
 * in cloneImage so HideMenu can destroy it after the hide clip. When couponImage is unset, nothing
 * is spawned, animated or shown.
 */
using UnityEngine;
using System.Collections;

public class MenuControllerCoupon : MonoBehaviour {
	
	public GameObject couponImage;
	private GameObject cloneImage;
	
	public float delay = 0.3f;
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu() {
		if(couponImage) {
			cloneImage = Instantiate(couponImage, transform.position, transform.rotation) as GameObject;
			cloneImage.transform.parent = gameObject.transform;
			// Setting the parent keeps the world scale, so the local scale is reset to 1 to size
			// the copy relative to the panel.
			cloneImage.transform.localScale = new Vector3(1, 1, 1);
			
			// Animation
			if(showAnimation != string.Empty) {
				animation.Play(showAnimation);
			}
			
			yield return new WaitForSeconds(delay);
			
			// Add-on: Display buttons after X amount of delay
			gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	IEnumerator HideMenu() {
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.3f);
		
		if(hideAnimation != string.Empty) {
			animation.Play(hideAnimation);
		}
		yield return new WaitForSeconds(0.1f);
		
		if(cloneImage) {
			Destroy(cloneImage);
		}
		
		gameObject.SetActive(false);
	}
}
