/*
 * Shows one of five bar frames for a level and plays the attached clip whenever the level changes
 * to a nonzero value.
 */
using UnityEngine;

public class OrangeBar : MonoBehaviour {
	int[] spriteId = new int[5];
	
	tk2dSprite sprite;
	
	int mCurrentLevel = 0;
	
	// Use this for initialization
	void Start () 
	{
		this.sprite = GetComponent<tk2dSprite>();
		this.spriteId[0] = sprite.GetSpriteIdByName("OrangeBar0");
		this.spriteId[1] = sprite.GetSpriteIdByName("OrangeBar1");
		this.spriteId[2] = sprite.GetSpriteIdByName("OrangeBar2");
		this.spriteId[3] = sprite.GetSpriteIdByName("OrangeBar3");
		this.spriteId[4] = sprite.GetSpriteIdByName("OrangeBar4");
		this.mCurrentLevel = 0;
	}
	
	public void SetOrangeBar(int level)
	{
		// Level must be 0 to 4, and Start must have run to fill the IDs.
		this.sprite.SetSprite(this.spriteId[level]);
		
		if(level != this.mCurrentLevel && level > 0)
		{
			this.gameObject.audio.PlayOneShot(this.gameObject.audio.clip);
		}
		
		this.mCurrentLevel = level;
	}
}
