/*
 * Shows a power level from 0 to 10 on a tk2d sprite by switching to frames NewPower0 through
 * NewPower10 and tinting them by level.
 */
using UnityEngine;

public class LassoPowerBar : MonoBehaviour {
	private tk2dSprite sprite;
	private float power;
	private int[] spriteId = new int[11];

	// Use this for initialization
	void Start ()
	{
		sprite = GetComponent<tk2dSprite>();
		for(int i = 0; i < spriteId.Length; i++)
		{
			spriteId[i] = sprite.GetSpriteIdByName("NewPower"+i);
		}
		power = 0.0f;
	}
	
	/// <summary>
	/// Power rises by 5 per second and wraps to 0 once above 10, so a value such as 7.4 rounds to
	/// level 7.
	/// </summary>
	void Update__ ()
	{
		LassoPower(Mathf.RoundToInt(power));
		power += 5.0f * Time.deltaTime;
		if(power > 10.0f) {
			power = 0.0f;
		}
	}

	/// <summary>
	/// level indexes spriteId, so it must be 0 to 10; levels 0 to 3 are red, 4 and 5 orange, and 6
	/// or more green.
	/// </summary>
	public void LassoPower(int level)
	{
		sprite.SetSprite(spriteId[level]);
		
		if(level < 4) {
			sprite.color = Color.red;
		} else if(level < 6) {
			sprite.color = new Color(1.0f, 0.643f, 0.000f);
		} else {
			sprite.color = Color.green;
		}
	}
}
