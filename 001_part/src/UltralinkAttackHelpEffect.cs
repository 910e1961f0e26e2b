/*
 * Keeps a help icon below view at y -10 and raises it to the origin a second after Start. On
 * UltralinkAttackLoopEnd it sends the icon back down and destroys it a second later.
 */
using UnityEngine;
using System.Collections;

public class UltralinkAttackHelpEffect : MonoBehaviour
{
    /// <summary>
    /// Starting at 1 keeps Update idle until ShowIcon or the end handler resets it.
    /// </summary>
    private float counter = 1f;
    private Vector3 newPos= new Vector3(0f,-10f,0f);

    void Start ()
    {
        transform.position = new Vector3(0f,-10f,0f);
        Dispatch.Observe( "UltralinkAttackLoopEnd", OnUltralinkAttackEnd ); 
        StartCoroutine("ShowIcon");
    }
    
    IEnumerator ShowIcon ()
    {
         yield return new WaitForSeconds (1f);
        
        newPos = new Vector3(0f,0f,0f);
        counter = 0f;
    }
    
    void OnDestroy ()
    { 
        Dispatch.Remove( "UltralinkAttackLoopEnd", OnUltralinkAttackEnd ); 
    }
    
    void Update ()
    {
        if (counter < 1) 
        {
            transform.position= Vector3.Lerp(transform.position,newPos,counter);
            // Halving deltaTime stretches the ease to about two seconds.
            counter = counter + Time.deltaTime/2;
            if (counter > 1) counter = 1f;
        }
    }
    
    public void OnUltralinkAttackEnd( Notification notification ) 
    {
        // Stopping by name matches how ShowIcon was started and keeps it from raising the icon
        // again later.
        StopCoroutine ("ShowIcon");
        
        newPos = new Vector3(0f,-10f,0f);
        counter = 0f;
        
        Destroy(gameObject,1f);
    }
    
    
}
