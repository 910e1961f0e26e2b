/*
 * Keypad-style button built on the 2D Toolkit button pattern. Update watches for a new touch or
 * click that hits this collider with nothing closer in front. coHandleButtonPress then owns the
 * interaction until the finger or mouse is released. While held, the button scales, swaps sprites,
 * plays sounds and raises down, up and autofire events as the pointer slides in and out. On
 * release inside, it sends buttonCode to ageGate as KeyInput, raises ButtonUpEvent then
 * ButtonPressedEvent, and holds the pressed sprite for pressedWaitTime.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("2D Toolkit/Deprecated/GUI/ButtonScript")]
public class ButtonNumbersScript : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(ButtonNumbersScript source);
	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonAutoFireEvent;
	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;
	
	/// <summary>
	/// Each name is resolved to an id in UpdateSpriteIds. An empty name gives -1, which leaves the
	/// current sprite unchanged for that state.
	/// </summary>
	public string buttonDownSprite = "button_down"; private int buttonDownSpriteId = -1;
	public string buttonUpSprite = "button_up"; private int buttonUpSpriteId = -1;
	public string buttonPressedSprite = "button_up"; private int buttonPressedSpriteId = -1;
	
	/// <summary>
	/// Sent as the KeyInput argument to ageGate when a press completes.
	/// </summary>
	public string buttonCode = string.Empty;
	
	public Camera viewCamera;

	public AudioClip buttonDownSound;
	public AudioClip buttonUpSound;
	public AudioClip buttonPressedSound;
	
	public GameObject ageGate;
	
	/// <summary>
	/// A targetScale of exactly 1.0 skips every scaling step. Otherwise the button grows to this
	/// multiple of its resting scale over scaleTime seconds.
	/// </summary>
	public float targetScale = 1.1f;
	public float scaleTime = 0.05f;
	
	public float pressedWaitTime = 0.3f;

	private tk2dBaseSprite sprite;
	
	/// <summary>
	/// True while coHandleButtonPress runs. Update ignores input then, so one button handles only
	/// one press at a time.
	/// </summary>
	private bool buttonDown = false;
	
	void OnEnable() {
		// Disabling the object stops its coroutines, which could leave buttonDown stuck at true;
		// resetting it here lets the button take presses again.
		buttonDown = false;
	}
	
	void Start() {
		// Camera search order: the nearest ancestor (or self) with a Camera, then the tk2dCamera
		// instance, then Camera.main.
		if (viewCamera == null) {
			Transform t = transform;
			while (t && t.camera == null) {
				t = t.parent;
			}
			if (t && t.camera != null) {
				viewCamera = t.camera;
			}
			if (viewCamera == null && tk2dCamera.Instance) {
				viewCamera = tk2dCamera.Instance.camera;
			}
			if (viewCamera == null) {
				viewCamera = Camera.main;
			}
		}
		
		sprite = GetComponent<tk2dBaseSprite>();
		if (sprite) {
			UpdateSpriteIds();
		}

		// Every hit test raycasts against this collider, so one is added if missing, with a depth
		// of 0.2.
		if (collider == null) {
			// Auto add a box collider
			BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
			Vector3 size = boxCollider.size;
			size.z = 0.2f;
			boxCollider.size = size;
		} 

		if (buttonDownSound != null || buttonPressedSound != null || buttonUpSound != null) {
			// An AudioSource is added only when some clip is assigned, with playOnAwake off so
			// nothing plays on its own.
			if (audio == null) {
				AudioSource audioSource = gameObject.AddComponent<AudioSource>();
				audioSource.playOnAwake = false;
			}
		}
	}
	
	/// <summary>
	/// Requires sprite to be set; Start calls it only when a tk2dBaseSprite is present. Call it
	/// again after changing the sprite names at runtime.
	/// </summary>
	public void UpdateSpriteIds() {
		buttonDownSpriteId = buttonDownSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonDownSprite) : -1;
		buttonUpSpriteId = buttonUpSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonUpSprite) : -1;
		buttonPressedSpriteId = buttonPressedSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonPressedSprite) : -1;
	}

	void PlaySound(AudioClip source) {
		if (audio && source) {
			audio.PlayOneShot(source);
		}
	}
	
	IEnumerator coScale(Vector3 defaultScale, float startScale, float endScale) {
		// Uses unscaled real time, so the scaling runs at the same speed whatever Time.timeScale
		// is.
		float t0 = Time.realtimeSinceStartup;
		
		Vector3 scale = defaultScale;
		float s = 0;
		while (s < scaleTime) {
			// With scaleTime 0.05, start 1.0 and end 1.1: at s = 0.025, t is 0.5 and the factor is
			// 1.05.
			float t = Mathf.Clamp01(s / scaleTime);
			
			float scl = Mathf.Lerp(startScale, endScale, t);
			scale = defaultScale * scl;
			transform.localScale = scale;
			
			yield return 0;
			s = (Time.realtimeSinceStartup - t0);
		}
		
		// The loop ends before t reaches 1, so the exact end scale is set here. With scaleTime 0
		// the loop is skipped and only this runs.
		transform.localScale = defaultScale * endScale;
	}
	
	// Same as WaitForSeconds, but obeys Time.scale = 0 at least in the editor
	IEnumerator LocalWaitForSeconds(float seconds) {
		float t0 = Time.realtimeSinceStartup;
		float s = 0;
		// With seconds at or below zero, this returns without waiting a frame.
		while (s < seconds) {
			yield return 0;
			s = (Time.realtimeSinceStartup - t0);
		}
	}
	
	IEnumerator coHandleButtonPress(int fingerId) {
		buttonDown = true;
		bool buttonPressed = true; // this one tracks the inner state
		
		// Captured once, so every later scale step multiplies from the resting scale instead of
		// compounding.
		Vector3 defaultScale = transform.localScale;
		
		if (targetScale != 1.0f) {
			yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
		}

		PlaySound(buttonDownSound);
		if (buttonDownSpriteId != -1) {
			sprite.spriteId = buttonDownSpriteId;
		}
		if (ButtonDownEvent != null) {
			ButtonDownEvent(this);
		}
		
		while (true) {
			Vector3 cursorPosition = Vector3.zero;
			bool cursorActive = true;
			
			if (fingerId != -1) {
				// In finger mode, only update when the pressing finger is still on
				bool found = false;
				for (int i = 0; i < Input.touchCount; ++i) {
					Touch touch = Input.GetTouch(i);
					if (touch.fingerId == fingerId) {
						// Breaking on Ended or Canceled leaves found false, which ends the press
						// below.
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
							break;
						}
						cursorPosition = (Vector3)touch.position;
						found = true;
					}
				}
				if (!found) {
					cursorActive = false;
				}
			}			
			else {
				// In mouse mode, releasing the left button ends the press.
				if (!Input.GetMouseButton(0)) {
					cursorActive = false;
				}
				cursorPosition = Input.mousePosition;
			}
			
			if (!cursorActive)
				break; // cursor / finger gone
			
			// Only this button's own collider is tested while it is held, so objects in front no
			// longer block it.
			Ray buttonRay = viewCamera.ScreenPointToRay(cursorPosition);
			RaycastHit hitInfo;
			bool colliderHit = collider.Raycast(buttonRay, out hitInfo, float.PositiveInfinity);

			// The button can enter or leave "pressed in" state based on whether
			// the finger is within the button collider or not.
			if (buttonPressed && !colliderHit) {
				if (targetScale != 1.0f) {
					yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
				} 
				PlaySound(buttonUpSound);
				if (buttonUpSpriteId != -1) {
					sprite.spriteId = buttonUpSpriteId;
				}
				if (ButtonUpEvent != null) {
					ButtonUpEvent(this);
				}
				buttonPressed = false;
			}  
			else if (!buttonPressed & colliderHit) {
				if (targetScale != 1.0f) {
					yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
				}
				PlaySound(buttonDownSound);
				if (buttonDownSpriteId != -1) {
					sprite.spriteId = buttonDownSpriteId;
				}
				if (ButtonDownEvent != null) {
					ButtonDownEvent(this);
				}								 
				buttonPressed = true;
			}

			// Check for autofire
			if (buttonPressed && ButtonAutoFireEvent != null) {
				// Fires once per frame for as long as the pointer stays inside.
				ButtonAutoFireEvent(this);
			}

			yield return 0; // wait one frame
		}

		// A release outside the collider skips this block, so no pressed event fires; the up state
		// was already applied when the pointer left.
		if (buttonPressed) {
			// Trigger
			if (targetScale != 1.0f) {
				yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
			}
			PlaySound(buttonPressedSound);
			if (buttonPressedSpriteId != -1) {
				sprite.spriteId = buttonPressedSpriteId;
			}
			
			if(ageGate){
				// DontRequireReceiver lets ageGate be any object, whether or not it handles
				// KeyInput.
				ageGate.SendMessage("KeyInput", buttonCode, SendMessageOptions.DontRequireReceiver);
			}
			
			if (ButtonUpEvent != null) {
				ButtonUpEvent(this);
			}
			if (ButtonPressedEvent != null) {
				ButtonPressedEvent(this);
			}			
			// StartCoroutine cannot run on an inactive object. If a handler deactivated the
			// button, the wait is skipped and the up sprite is restored at once.
			if (gameObject.activeInHierarchy) {
				yield return StartCoroutine(LocalWaitForSeconds(pressedWaitTime));
			}
			
			if (buttonUpSpriteId != -1) {
				sprite.spriteId = buttonUpSpriteId;
			}
		}
		
		// Cleared last, so Update starts no new press until the hold time has passed.
		buttonDown = false;
	}
	
	
	void Update() {
		if (buttonDown) return;
		
		// Touch handler
		bool fingerUsed = false;
		// Only touches that begin this frame can start a press, and the first one that qualifies
		// is taken.
		if (Input.multiTouchEnabled) {
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began) {
					Ray ray = viewCamera.ScreenPointToRay(touch.position);
					RaycastHit hitInfo;
					// 1.0e8 acts as an unlimited range. On a hit, the occlusion test below stops
					// 0.01 short, so this button's own collider does not count as blocking.
					if (collider.Raycast(ray, out hitInfo, 1.0e8f)) {
						// Make sure there isn't something else closer that the 2d toolkit didn't pick up
						if (!Physics.Raycast(ray, hitInfo.distance - 0.01f)) {
							StartCoroutine(coHandleButtonPress(touch.fingerId));
							fingerUsed = true;
							break;
						}
					}
				}
			}
		}
		
		// Mouse down handler if no finger used
		if (!fingerUsed && Input.GetMouseButtonDown(0)) {
			Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitInfo;
			if (collider.Raycast(ray, out hitInfo, 1.0e8f)) {
				// Make sure there isn't something else closer that the 2d toolkit didn't pick up
				if (!Physics.Raycast(ray, hitInfo.distance - 0.01f)) {
					// A fingerId of -1 puts coHandleButtonPress in mouse mode.
					StartCoroutine(coHandleButtonPress(-1));
				}
			}
		}
	}
}
