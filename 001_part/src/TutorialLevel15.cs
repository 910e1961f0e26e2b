/*
 * Shows a single tutorial prompt when the game starts and slides it back down ten seconds later,
 * or on game over or replay, then destroys the object two seconds after that. Update eases the
 * prompt toward tut1Pos as counter climbs to 1.
 */
using UnityEngine;
using System.Collections;

public class TutorialLevel15 : MonoBehaviour
{
    public GameObject tutorial1;
    private float counter=0;

    private Vector3 tut1Pos = new Vector3(0f,-5f,0f);

    void Start ()
    {
        Dispatch.Observe( "GameStarted", onGameBeginTutorial ); 
        Dispatch.Observe( "GameOver", onGameOverTutorial ); 
        Dispatch.Observe( "MenuReplayLevel", onGameReplayTutorial ); 
    }
    
    void OnDestroy ()
    { 
        Dispatch.Remove( "GameStarted", onGameBeginTutorial ); 
        Dispatch.Remove( "GameOver", onGameOverTutorial ); 
        Dispatch.Remove( "MenuReplayLevel", onGameReplayTutorial ); 
    }
    
    public void onGameBeginTutorial( Notification notification ) 
    {
        tut1Pos = new Vector3(0f,0f,0f);
        counter= 0f;
        
        StartCoroutine(RemoveTutorial());
    }

    IEnumerator RemoveTutorial()
    {
        // If the object is destroyed during this wait, the coroutine ends with it.
        yield return new WaitForSeconds(10f);    

        tut1Pos= new Vector3(0f,-5f,0f);
        counter= 0f;
        Destroy(gameObject,2f);
    }
    
    public void onGameOverTutorial( Notification notification ) 
    {
        tut1Pos= new Vector3(0f,-5f,0f);
        counter= 0f;
        Destroy(gameObject,2f);
    }
    
    public void onGameReplayTutorial( Notification notification ) 
    {
        tut1Pos= new Vector3(0f,-5f,0f);
        counter= 0f;
       Destroy(gameObject,2f);
    }

    void Update ()
    {
        if(tutorial1)
        {
            tutorial1.transform.position= Vector3.Lerp(tutorial1.transform.position,tut1Pos,counter);
        }
        
        
        
        // Unlike the movement, counter advances even when tutorial1 is unassigned.
        counter = counter + Time.deltaTime;
        if (counter > 1) counter = 1f;
    }
}
