/*
 * Shows a three-second countdown and hides the HUD when "GameCountDown" arrives. When the count
 * reaches zero it shows the HUD again and broadcasts "GameStarted".
 */
using UnityEngine;

public class GameCountdown : MonoBehaviour
{
    public TextMesh CountdownText;
    public GameObject HudContainer;
    
    /// <summary>
    /// Zero means idle, and Update does nothing until a countdown sets this to 3.
    /// </summary>
    float mCountUntilStart;
    float mPrevSecond;
    
	void Start()
    {
        mCountUntilStart = 0.0f;

        Dispatch.Observe("GameCountDown", OnGameCountdown);
        Dispatch.Observe("GameOver", OnGameOver);
	}

    void OnDestroy()
    {
        Dispatch.Remove("GameCountDown", OnGameCountdown);
        Dispatch.Remove("GameOver", OnGameOver);
    }

    void OnGameCountdown(Notification notification)
    {
        Debug.Log("GameCountdown: Starting countdown");
        
        CountdownText.gameObject.SetActive(true);
        HudContainer.SetActive(false);
        
        mCountUntilStart = 3.0f;
        mPrevSecond = 3.0f;
    }

    void OnGameOver(Notification notification)
    {
        HudContainer.SetActive(false);
    }
	
    void Update()
    {
        if (mCountUntilStart == 0.0f)
        {
            return;
        }

        if (mCountUntilStart > 0)
        {
            // Game.DeltaTime is zero while the game is paused, so pausing freezes the countdown.
            mCountUntilStart -= Game.DeltaTime;
            if (mCountUntilStart < 0.0f)
            {
                mCountUntilStart = 0.0f;
            }
        }
        
        // We always want the decimal place to stay the same, for smooth lerping of fontSize property.
        float second = Mathf.Floor(mCountUntilStart);
        float progress = mCountUntilStart - second;

        // At 2.4 seconds left, second is 2 and progress is 0.4, so the text reads "3", the font
        // size is 10 + 15 = 25, and the colour is 40% of the way from transparent yellow to white.
        // Each number shrinks and fades as its second passes.
        CountdownText.fontSize = 10 + (int)(progress * 38.0f);
        CountdownText.text = (second + 1.0f).ToString();
        CountdownText.color = Color.Lerp(new Color(1.0f, 1.0f, 0.0f, 0.0f), Color.white, progress);

        if (mCountUntilStart == 0.0f)
        {
            Debug.Log("GameCountdown: Starting game");

            // Countdown complete, game started!
            CountdownText.gameObject.SetActive(false);
            HudContainer.SetActive(true);

            Dispatch.Broadcast(Notification.Create(this, "GameStarted"));
        }

        // The first frame after the start drops from 3 to 2, so the first tick plays at once.
        if (mPrevSecond != second)
        {
            // new second! Play tick!
            CountdownText.gameObject.audio.PlayOneShot(CountdownText.gameObject.audio.clip);
        }

        mPrevSecond = second;
	}
}
