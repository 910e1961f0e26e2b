/*
 * Keeps an arrow button unclickable until ShowButton makes it visible and then enables its
 * collider a tenth of a second later; HideButton disables only the collider, leaving the renderer
 * on.
 */
using UnityEngine;
using System.Collections;

public class ButtonControlerArrow : MonoBehaviour 
{
    private tk2dSprite sprite;
	 
	public GameObject buttonObject;
	
	public float showDelay;
	    
	void Awake () 
	{
        InitButton();
	} 	

    void InitButton()
    {
        if (buttonObject) buttonObject.collider.enabled = false;
    }

    IEnumerator ShowButton()
    {
        if (buttonObject) buttonObject.renderer.enabled = true;

        yield return new WaitForSeconds(0.1f);
        if (buttonObject) buttonObject.collider.enabled = true;
    }

    void HideButton()
    {
        if (buttonObject) buttonObject.collider.enabled = false;
    }
}
