// Stand-in for the movie player plug-in: Play starts the movie, Stop ends it, and onFinished fires
// once the movie's length has played on the game clock. Nothing is drawn.
using UnityEngine;

public class MoviePlayer : MonoBehaviour
{
    public delegate void FinishedHandler(MoviePlayer sender);
    public event FinishedHandler onFinished;

    public string Path = "";
    public float length = 3f;
    float mStart = -1;

    public bool IsPlaying { get { return mStart >= 0; } }
    public void Play() { mStart = Time.time; }
    public void Stop() { mStart = -1; }

    void Update()
    {
        if (mStart >= 0 && Time.time >= mStart + length)
        {
            mStart = -1;
            if (onFinished != null) onFinished(this);
        }
    }
}
