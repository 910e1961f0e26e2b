/*
 * Slides three tutorial prompts between on-screen and off-screen positions. Dispatch notifications
 * and the camera's pitch each set a target position per prompt and reset counter, and Update eases
 * every prompt toward its target. Observers registered in Start are removed in OnDestroy so no
 * handler outlives the object. Game over and replay move the prompts away and destroy the object
 * two seconds later, leaving time for the slide out.
 */
using UnityEngine;

public class TutorialLevel1 : MonoBehaviour
{
    private tk2dTextMesh textMesh;
    public GameObject tutorial1;
    public GameObject tutorial2;
    public GameObject tutorial3;
    private float counter=0;
    private bool lookingDown=false;
    private bool lookingDownOld=false;

    private Vector3 tut1Pos = new Vector3(0f,-5f,0f);
    private Vector3 tut2Pos = new Vector3(0f,-5f,0f);
    private Vector3 tut3Pos= new Vector3(0f,-10f,0f);


    void Start ()
    {
        Dispatch.Observe( "TargetAcquired", onTargetAcquiredTutorial ); 
        Dispatch.Observe( "TargetLost", onTargetLostTutorial ); 
        
        Dispatch.Observe( "GameStarted", onGameBeginTutorial ); 
        Dispatch.Observe( "GameOver", onGameOverTutorial ); 
        Dispatch.Observe( "MenuReplayLevel", onGameReplayTutorial ); 
    }

    void OnDestroy ()
    { 
        Dispatch.Remove( "TargetAcquired", onTargetAcquiredTutorial ); 
        Dispatch.Remove( "TargetLost", onTargetLostTutorial ); 
        Dispatch.Remove( "GameStarted", onGameBeginTutorial ); 
        Dispatch.Remove( "GameOver", onGameOverTutorial ); 
        Dispatch.Remove( "MenuReplayLevel", onGameReplayTutorial ); 
    }

    public void onGameBeginTutorial( Notification notification ) 
    {
        // This handler and onTargetLostTutorial leave tut3Pos unchanged.
        tut1Pos = new Vector3(0f,0f,0f);
        tut2Pos= new Vector3(0f,-5f,0f);
        counter= 0f;
    }
    
    public void onGameOverTutorial( Notification notification ) 
    {
        tut1Pos= new Vector3(0f,-5f,0f);
        tut2Pos= new Vector3(0f,-5f,0f);
        tut3Pos= new Vector3(0f,-10f,0f);
        counter= 0f;
        Destroy(gameObject,2f);
    }

    public void onGameReplayTutorial( Notification notification ) 
    {
        tut1Pos= new Vector3(0f,-5f,0f);
        tut2Pos= new Vector3(0f,-5f,0f);
        tut3Pos= new Vector3(0f,-10f,0f);
        counter= 0f;
       Destroy(gameObject,2f);
    }

    public void onTargetAcquiredTutorial( Notification notification ) 
    {
        tut1Pos= new Vector3(0f,-5f,0f);
        tut2Pos= new Vector3(0f,0f,0f);
        tut3Pos= new Vector3(0f,-10f,0f);
        counter= 0f;
    }
    
    public void onTargetLostTutorial( Notification notification ) 
    {
        tut1Pos= new Vector3(0f,0f,0f);
        tut2Pos= new Vector3(0f,-5f,0f);
        counter= 0f;
    }


    private void onLookingDown()
    {
        tut1Pos= new Vector3(0f,-5f,0f);
        tut2Pos= new Vector3(0f,-5f,0f);
        tut3Pos= new Vector3(0f,0f,0f);
        counter= 0f;
        // Recording the new state here is what makes Update call this only once per change, so the
        // sound plays once each time the view tips down.
        lookingDownOld= true;
        audio.Play();
    }

    private void onStoppedLookingDown()
    {
        tut1Pos= new Vector3(0f,0f,0f);
        tut2Pos= new Vector3(0f,-5f,0f);
        tut3Pos= new Vector3(0f,-10f,0f);
        counter= 0f;
        lookingDownOld= false;
    }
    // Update is called once per frame
    void Update ()
    {
            // Euler x lies in 0..360 and grows as the camera pitches down; a rounded value of 61
            // to 90 counts as looking down, so 75 qualifies while 300, a camera tilted up, does
            // not.
            if(Mathf.RoundToInt(Camera.main.transform.eulerAngles.x)>60)
            {
                if(Mathf.RoundToInt(Camera.main.transform.eulerAngles.x)<=90)
                {
                    lookingDown = true;
                }
                else
                {
                    lookingDown = false;
                }
            }else
            {
                lookingDown = false;
            }
           
            if(lookingDown && !lookingDownOld)
            {
                onLookingDown();
            }

            if(!lookingDown && lookingDownOld)
            {
                onStoppedLookingDown();
            }

            if(tutorial1 && tutorial2 && tutorial3)
            {
                // Lerp starts from the current position each frame, so every step covers a growing
                // share of the remaining distance, and the prompt reaches its target when counter
                // hits 1, about one second after a reset.
                tutorial1.transform.position= Vector3.Lerp(tutorial1.transform.position,tut1Pos,counter);
                tutorial2.transform.position= Vector3.Lerp(tutorial2.transform.position,tut2Pos,counter);
                tutorial3.transform.position= Vector3.Lerp(tutorial3.transform.position,tut3Pos,counter);
                

                // Counter only advances while all three prompts are assigned.
                counter = counter + Time.deltaTime;
                if (counter > 1) counter = 1f;
            }
    }
}
