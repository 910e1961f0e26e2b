/*
 * Draws a full-screen texture tinted by a single opacity value that eases toward 0 on
 * "SceneFadeIn" or toward 1 on "SceneFadeOut". "SceneFadeComplete" is emitted once per request,
 * when the opacity reaches its target. The fader starts fully opaque with no fade pending, so the
 * scene stays covered until a fade-in is requested.
 */
using UnityEngine;

public class SceneFader : MonoBehaviour 
{
	private const float FADE_SPEED = 2.0f;
	
	private float mTargetOpacity = 1.0f;
	private float mOpacity = 1.0f;
	private Color mColor;
	private bool mComplete = true;
	private Rect mRect;
	
	//--------------------------------------------------------------
	
	public Texture fadeTexture;	
	
	//--------------------------------------------------------------
	
	private void Awake()
	{
		mColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		// The rectangle is sized once here, so later changes to the screen size are not picked up.
		mRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
	}
	
	//--------------------------------------------------------------
	
	private void Start() 
	{
		Dispatch.Observe("SceneFadeIn", OnSceneFadeIn);
		Dispatch.Observe("SceneFadeOut", OnSceneFadeOut);
	}
	
	//--------------------------------------------------------------
	
	private void OnDestroy() 
	{
		Dispatch.Remove("SceneFadeIn", OnSceneFadeIn);
		Dispatch.Remove("SceneFadeOut", OnSceneFadeOut);
	}
	
	//--------------------------------------------------------------
	
	private void Update () 
	{
		// At 2 units per second, a full fade from 1 to 0 takes about half a second, slightly less
		// because of the snap below.
		mOpacity = Mathf.MoveTowards(mOpacity, mTargetOpacity, FADE_SPEED * Time.deltaTime);
		
		// Within 0.05 of the target, the opacity jumps straight to it; for example 0.04 heading
		// toward 0 becomes 0, which allows the exact equality test below.
		if (Mathf.Abs(mTargetOpacity - mOpacity) < 0.05f)
		{
			mOpacity = mTargetOpacity;
		}
		
		// RGB and alpha all follow the opacity, so the overlay darkens the texture and makes it
		// transparent at the same time.
		mColor.r = mOpacity;
		mColor.g = mOpacity;
		mColor.b = mOpacity;
		mColor.a = mOpacity;
		
		// Determine whether we are done fading in/out or not.
		if (!mComplete && mOpacity == mTargetOpacity)
		{
			mComplete = true;
			Notification.Emit(this, "SceneFadeComplete");
		}
	}
	
	//--------------------------------------------------------------
	
	private void OnGUI()
	{
		// At zero opacity nothing is drawn, so a finished fade-in leaves no overlay.
		if (mOpacity > 0.0f)
		{
			GUI.color = mColor;
			GUI.DrawTexture(mRect, fadeTexture);
		}
	}
	
	//--------------------------------------------------------------
	
	public void OnSceneFadeIn(Notification notification)
	{
		Debug.Log("SceneFader.OnSceneFadeIn");
		mTargetOpacity = 0.0f;
		// If the opacity already equals the new target, the next Update emits the completion
		// notification at once.
		mComplete = false;
	}
	
	//--------------------------------------------------------------
	
	public void OnSceneFadeOut(Notification notification)
	{
		Debug.Log("SceneFader.OnSceneFadeOut");
		mTargetOpacity = 1.0f;
		mComplete = false;
	}
}
