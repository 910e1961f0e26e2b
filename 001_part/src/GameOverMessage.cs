/*
 * Fades a tk2d text mesh in white. FadeIn and FadeOut snap alpha to the opposite end and set the
 * goal, and Update then moves alpha toward that goal by Game.DeltaTime each frame.
 */
using UnityEngine;

public class GameOverMessage : MonoBehaviour {

	private tk2dTextMesh mTextMesh;
	private float mAlpha;
	private float mTargetAlpha;

	// Use this for initialization
	void Start () {
		mTextMesh = GetComponent<tk2dTextMesh>();
		mAlpha = 0;
		mTargetAlpha = 0;
	}
	
	// Update is called once per frame
	void Update () {
		mAlpha = Mathf.MoveTowards(mAlpha, mTargetAlpha, Game.DeltaTime);
		mTextMesh.color = new Color(1, 1, 1, mAlpha);
	}
	
	public void SetMessage(string message)
	{
		mTextMesh.text = message;
	}
	
	public void FadeIn()
	{
		mAlpha = 0;
		mTargetAlpha = 1;
	}
	
	public void FadeOut()
	{
		mAlpha = 1;
		mTargetAlpha = 0;
	}
}
