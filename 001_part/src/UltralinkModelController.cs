using UnityEngine;

/// <summary>
/// Fades the stealth meshes toward TargetVisibility and wraps the Animation calls. Each wrapper
/// does nothing when there is no Animation component.
/// </summary>
public class UltralinkModelController : MonoBehaviour
{
    private float mAnimationTime { get; set; }
    private Animation mAnimation;

    public GameObject[] meshes;

    public float Visibility { get; set; }

    public float TargetVisibility { get; set; }

    public bool BeingCaptured { get; set; }

    // Use this for initialization
    void Start() {

        mAnimation = this.GetComponent<Animation>();
        if(mAnimation == null){
            Debug.LogError("UltralinkModelController.Start: Unable to get reference to Animation component.");
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Rising takes 1 unit per second and falling takes 3, so 0 to 1 lasts 1 s and 1 to 0 about
        // 0.33 s. MoveTowards lands exactly on the target, so the == 1.0 test below can succeed.
        float fadeSpeed = this.TargetVisibility > this.Visibility ? 1.0f : 3.0f;
        this.Visibility = Mathf.MoveTowards(this.Visibility, this.TargetVisibility, fadeSpeed * Game.DeltaTime);

        foreach(GameObject model in meshes){

            // Reading .material gives each renderer its own material instance, so the cutoff is
            // set per model.
            model.renderer.material.SetFloat("_StealthCutoff", this.Visibility);

            // At exactly 1 the renderers are switched off. Any lower value keeps them drawn with
            // the stealth cutoff.
            if (this.Visibility == 1.0f)
            {
                model.renderer.enabled = false;
            }
            else
            {
                model.renderer.enabled = true;
            }
        }
	}

	public Bounds Bounds
    {
		get
        {
			// Starts from the first mesh's box, so the result holds the meshes alone.
			Bounds bounds = meshes.Length > 0 ? meshes[0].renderer.bounds : new Bounds();
		
			foreach(GameObject model in meshes)
			{
				bounds.Encapsulate(model.renderer.bounds.min);
				bounds.Encapsulate(model.renderer.bounds.max);
			}
		
			return bounds;
		}

	}

    #region Animation
    public void PlayAnimation(string name)
    {
        if (mAnimation != null){
            mAnimation.Play(name);
        }
    }

    public void PlayAnimation(string name, bool reverse)
    {
        if (mAnimation != null)
        {
            // if we're specified to play the animation reverse, set the speed to negative first
            if (reverse) { mAnimation[name].speed = -1.0f; }
            else { mAnimation[name].speed = 1.0f; }

            mAnimation.Play(name);
        }
    }

    public void CrossFadeAnimation(string name) {
        if (mAnimation != null)
        {
            mAnimation.CrossFade(name);
        }
    }

    public void CrossFadeAnimation(string name, bool reverse)
    {
        if (mAnimation != null)
        {
            // if we're specified to play the animation reverse, set the speed to negative first
            if (reverse) { mAnimation[name].speed = -1.0f; }
            else { mAnimation[name].speed = 1.0f; }

            mAnimation.CrossFade(name);
        }
    }

    public void CrossFadeAnimation(string name, float length) {
        if (mAnimation != null)
        {
            mAnimation.CrossFade(name, length);
        }
    }

    public void CrossFadeAnimation(string name, float length, bool reverse)
    {
        if (mAnimation != null)
        {
            // if we're specified to play the animation reverse, set the speed to negative first
            if (reverse) { mAnimation[name].speed = -1.0f; }
            else { mAnimation[name].speed = 1.0f; }

            mAnimation.CrossFade(name, length);
        }
    }

    public void StopAnimations() {
        if (mAnimation)
        {
            mAnimation.Stop();
        }
    }

    public void PauseAnimations() {
        if (mAnimation)
        {
            // Disabling the component freezes the current pose until ResumeAnimations turns it
            // back on.
            mAnimation.enabled = false;
        }
    }

    public void ResumeAnimations() {
        if (mAnimation)
        {
            mAnimation.enabled = true;
        }
    } 
    #endregion
}
