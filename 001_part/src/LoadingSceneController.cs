/*
 * Fades and grows the logo in, then starts loading the "Game" scene in the background with
 * activation held back. Once stream progress for that level reaches 1, it fades the logo out and
 * only then lets the scene activate.
 */
using UnityEngine;

public class LoadingSceneController : MonoBehaviour
{
    private const float FADE_SPEED = 2.0f;

    private float mOpacity;
    private float mTargetOpacity = 1.0f;

    private bool mIsLoaded;

    private AsyncOperation mLoader;

    private Color mColor;

    public tk2dSprite logo;

    // Use this for initialization
    void Start()
    {
		mColor = new Color(1, 1, 1, 0);
    }

    // Update is called once per frame
    void Update()
    {

        mOpacity = Mathf.MoveTowards(mOpacity, mTargetOpacity, FADE_SPEED * Time.deltaTime);

        // Snapping within 0.05 lets the exact equality checks below become true.
        if (Mathf.Abs(mTargetOpacity - mOpacity) < 0.05f)
        {
            mOpacity = mTargetOpacity;
        }

		mColor.a = mOpacity;
		logo.color = mColor;
		// Scale runs from 0.8 at opacity 0 to 1.0 at opacity 1, so opacity 0.5 gives 0.9.
		logo.transform.localScale = new Vector3(mOpacity * 0.2f + 0.8f, mOpacity * 0.2f + 0.8f, 1.0f);

        if (mOpacity == mTargetOpacity)
        {
            if (mLoader == null)
            {
				Debug.Log("LoadingSceneController.Update: Loading the game scene");
                // StartCoroutine runs LoadScene up to its yield at once, so mLoader is set this
                // frame and the load starts only once.
                StartCoroutine(LoadScene());
            }
            else
            {
                float progress = Application.GetStreamProgressForLevel("Game");

                bool complete = progress == 1.0f;

                if (complete)
                {
					Debug.Log("LoadingSceneController.Update: Game scene loaded, transitioning...");
                    mTargetOpacity = 0.0f;
                }

                // This is reached once the fade-out to 0 completes, so the new scene replaces this
                // one only when the logo is hidden.
                if (mOpacity == 0.0f)
                {
					Debug.Log("LoadingSceneController.Update: Activating game scene");
					mLoader.allowSceneActivation = true;
                }
            }
        }
    }

    private System.Collections.IEnumerator LoadScene()
    {
        mLoader = Application.LoadLevelAsync("Game");
        mLoader.allowSceneActivation = false;

        yield return mLoader;
    }
}
