/*
 * Shows the first webcam's live image on a full-screen GUITexture. Start subscribes to the
 * CameraStop notification through Dispatch and then starts the feed. OnDestroy unsubscribes and
 * stops the texture.
 */
using UnityEngine;

public class CameraFeed : MonoBehaviour
{
    public Material material;
	public GUITexture output;
	
	private WebCamTexture mTexture;
	private WebCamDevice[] mDevices; 

	void Start()
	{
		Debug.Log("CameraFeed.Start: Initializing");
		
		// Subscribes before starting, so a stop notification sent during start-up is still
		// handled.
		Dispatch.Observe("CameraStop", OnCameraStop);
		
		OnCameraStart(null);
	}
	
    void OnDestroy()
    {
		Debug.Log("CameraFeed.OnDestroy: Cleaning up");
		Dispatch.Remove("CameraStop", OnCameraStop);
        mTexture.Stop();
    }

	public void OnCameraStart (Notification notification)
	{
		Debug.Log("CameraFeed.OnCameraStart: Starting camera feed");
		
        mDevices = WebCamTexture.devices;
        mTexture = new WebCamTexture();

        int requestedWidth =  Screen.width / 4;
        int requestedHeight = Screen.height / 4;

        // With no camera, the texture is created but never configured or played.
        if(mDevices.Length > 0)
        {
            mTexture.deviceName = mDevices[0].name;
			mTexture.requestedWidth = Screen.width / 2;
			mTexture.requestedHeight = Screen.height / 2;
            
            // The negative half-screen offsets centre the rect on the origin; at 1280x720 this
            // gives (-640, -360, 1280, 720).
            output.pixelInset = new Rect(Screen.width / 2 * -1, Screen.height / 2 * -1, Screen.width, Screen.height);
			output.texture = mTexture;

            mTexture.Play();
        }
	}

	public void OnCameraStop (Notification notification)
	{
		Debug.Log("CameraFeed.OnCameraStop: Stopping camera feed");
		
		// The null check allows a stop request that arrives before any texture exists.
		if(mTexture && mTexture.isPlaying)
        {
            mTexture.Stop();
        }	
	}
}
