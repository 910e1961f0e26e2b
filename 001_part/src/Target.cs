using UnityEngine;

/// <summary>
/// Provides the base class for all in-game Target entities.
/// </summary>
public class Target : Entity
{	
    /// <summary>
    /// Capture this instance.
    /// </summary>
	public virtual void Capture()
	{

	}
	
    /// <summary>
    /// Gets or sets a value indicating whether this instance is being captured.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is being captured; otherwise, <c>false</c>.
    /// </value>
    public virtual bool BeingCaptured 
	{ 
		get; 
		set; 
	}
	
    /// <value>
    /// The bounds.
    /// </value>
	public virtual Bounds Bounds
	{
		get 
		{
			Debug.LogWarning("Target.Bounds.get: You need to override this getter and return the bounds of your mesh.");
			// Default unit box at the origin, returned after a warning, for subclasses that do not
			// override it.
			return new Bounds(Vector3.zero, new Vector3(1.0f, 1.0f, 1.0f));
		}
	}	
	
    /// <summary>
    /// Shows the damage effect.
    /// </summary>
    /// <param name='position'>
    /// Position for the show damage effect.
    /// </param>
	public virtual void ShowDamageEffect(Vector3 position)
	{
		
	}
}
