/*
 * Draws a circular arc bar with two LineRenderers. The background always spans startDegrees to
 * endDegrees, and the foreground covers the fraction set through Percent. Both are recomputed
 * every frame into one shared point buffer.
 */
using UnityEngine;

public class HUDArcBarRenderer : MonoBehaviour
{
	private const int RESOLUTION = 32;
	
	public float startDegrees = 0;
	public float endDegrees = 90;
	public float size = 2.5f;
	
	public LineRenderer background;
	public LineRenderer foreground;
	
	private Vector3[] mSegments;
	
	public float Percent
	{
		get;set;
	}
	
	// Use this for initialization
	void Start ()
	{
		mSegments = new Vector3[RESOLUTION];
		
		Percent = 0;
		
		background.SetVertexCount(RESOLUTION);
		foreground.SetVertexCount(RESOLUTION);
	}

	// Update is called once per frame
	void Update (){
		UpdateLineRenderer(background, 1);
		UpdateLineRenderer(foreground, Percent);
	}
	
	private void UpdateLineRenderer(LineRenderer renderer, float percent)
	{
		
		for (int i = 0; i < RESOLUTION; i++) {
			// All 32 vertices are compressed into the first percent of the span. With 0 to 90
			// degrees and Percent 0.5, the vertices run from 0 to about 44 degrees. Sin for x and
			// cos for y put 0 degrees at +y, with angles growing toward +x.
			float deg = Mathf.LerpAngle(startDegrees, endDegrees, ((float)i / (float)RESOLUTION) * percent);
			float rad = deg * Mathf.Deg2Rad;
			mSegments [i].x = Mathf.Sin (rad) * size;
			mSegments [i].y = Mathf.Cos (rad) * size;
			mSegments [i].z = 0f;

		
			renderer.SetPosition (i, mSegments [i]);
		}
	}
}
