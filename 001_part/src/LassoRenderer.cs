/*
 * Animates a coiled lasso from this object toward Target, extended by the fraction in Extended.
 * Each frame it positions 64 vertices along the line, winds them into a time-animated spiral, and
 * scrolls the texture through five bands. While fully extended it sprays occasional particles
 * along the segments, and it hides the line while Extended is 0.
 */
using UnityEngine;

public class LassoRenderer : MonoBehaviour
{
	public ParticleSystem particles;

	private Vector3 mTarget;
	private LineRenderer mLineRenderer;
	private Vector3[] mSegments;
	private float mExtendedPercent;
	private Vector2 mTextureOffset;
	
	// Use this for initialization
	void Start ()
	{
		// All vertices start at this object's position.
		mSegments = new Vector3[64];
		mLineRenderer = GetComponent<LineRenderer>();
		
		mExtendedPercent = 0;
		mTextureOffset = new Vector2(0,0);

		mLineRenderer.SetWidth(1f, 1f);
		mLineRenderer.SetVertexCount(mSegments.Length);
		mLineRenderer.material.mainTextureScale = new Vector2(1, 0.2f);
		
		for (int i = 0; i < mSegments.Length; i++) {
			mSegments [i].x = transform.position.x;
			mSegments [i].y = transform.position.y;
			mSegments [i].z = transform.position.z;
		}
		// Emission is disabled so that only the manual Emit calls in EmitParticleOnLineSegment
		// produce particles.
		particles.enableEmission = false;
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// Extended is not clamped, so any nonzero value draws the line.
		if(mExtendedPercent == 0)
		{
			mLineRenderer.enabled = false;
			return;
		
		}
		else
		{
			mLineRenderer.enabled = true;
		}
		
		// render the lasso
		for(int i = 0; i < mSegments.Length; i++)
		{
			// The tip moves from this object toward Target in proportion to Extended. For example,
			// 0.5 places it halfway.
			Vector3 target = transform.position + (mTarget - transform.position) * mExtendedPercent;
						
			float segmentPercent = (float)i / (float)(mSegments.Length - 1);
			
			float midPoint1Percent = 1 - mExtendedPercent;


			float amp = 1 - segmentPercent * 0.25f;
			// The coil radius goes from 1.8 at Extended 0 down to 0.8 at Extended 1. It also
			// tapers along the length to 75% at the far end.
			float radius = (0.8f + (1 - mExtendedPercent)) * amp;
			float spread = segmentPercent * 0.75f + midPoint1Percent * 0.75f;
			float timeAnimation = Time.time * 0.1f % (Mathf.PI * 2);
			float refAmplitude = Vector3.Angle(transform.position, mTarget) * 0.05f;
			
			// The phase combines position along the lasso, how far it is retracted, the angle
			// between the two position vectors, and a slow time term, which turns the offsets into
			// a moving spiral.
			float val = (spread + refAmplitude + timeAnimation) * Mathf.PI * 2;
			
			
			// calculate target position for segment
			float x, y, z;
			
			// first segment is a static lock
			if(i == 0)
			{
				x = transform.position.x;
				y = transform.position.y;
				z = transform.position.z;
			}
			// last segment should be exactly where the collision span is
			else if(i == mSegments.Length - 1)
			{		
				x = transform.position.x+(target.x-transform.position.x) * segmentPercent;
				y = transform.position.y+(target.y-transform.position.y) * segmentPercent;
				z = transform.position.z+(target.z-transform.position.z) * segmentPercent;
				
				x = x * (1-mExtendedPercent) + target.x * mExtendedPercent;
				y = y * (1-mExtendedPercent) + target.y * mExtendedPercent;
				z = z * (1-mExtendedPercent) + target.z * mExtendedPercent;
				
			}
			// remaining segments should spread evenly between within range
			else 
			{
				x = transform.position.x+(target.x-transform.position.x) * segmentPercent;
				y = transform.position.y+(target.y-transform.position.y) * segmentPercent;
				z = transform.position.z+(target.z-transform.position.z) * segmentPercent;
			}
			
			// update the vector and mess it up with a sinusoid
			mSegments[i].x =  x + Mathf.Sin (val) * radius;
			mSegments[i].y =  y + Mathf.Cos (val) * radius;
			mSegments[i].z =  z;
			
			if(i > 0)
			{
				EmitParticleOnLineSegment(mSegments[i-1], mSegments[i]);
			}
			
			mLineRenderer.SetPosition(i, mSegments[i]);
		}
		
		// With a texture scale of 0.2 only one fifth of the texture shows. The level picks offset
		// 0, 0.2, 0.4, 0.6 or 0.8, and because offset advances 5 per unit of DeltaTime, the band
		// changes every 0.04.
		int level = (int)(mTextureOffset.y % 1 * 5);
		mTextureOffset.y += Game.DeltaTime * 5;
		mLineRenderer.material.mainTextureOffset = new Vector2(0, level/5f);

	}
	
	private void EmitParticleOnLineSegment(Vector3 start, Vector3 end)
	{
		// Range(0, 1000) on ints yields 0 to 999, so each segment has a 5% chance, about 3
		// particles per frame over 63 segments. Particles appear only when Extended is exactly 1
		// and the game is advancing.
		if(IsFullyExtended  && Game.DeltaTime > 0 && Random.Range(0, 1000) < 50)
		{
			Vector3 direction = end - start;
			Vector3 offset = start + direction * Random.Range(0f, 1f);
			Vector3 velocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * 3f;
			particles.Emit(offset, velocity, Random.Range(0.1f, 0.25f), 0.35f, new Color(0.90f, 0.90f, 0.95f, 1f));
		}
	}
	
	public bool IsFullyExtended
	{
		get
		{
			return mExtendedPercent == 1.0f;	
		}
	}
	
	public bool IsFullyRetracted
	{
		get
		{
			return mExtendedPercent == 0.0f;	
		}
	}
	
	public Vector3 Target
	{
		get { return mTarget; }
		set { mTarget = value; }
	}
	
	public float Extended
	{
		get { return mExtendedPercent; }
		set { mExtendedPercent = value; }
	}
}
