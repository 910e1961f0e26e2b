/*
 * Gives each target object a thumbnail and highlights the target under the mouse in the editor, or
 * under the first touch on a device. A click or touch release on a target writes the matching full
 * wallpaper as a PNG to persistent storage and hands that file to ScreenshotManager. Thumbnails
 * are loaded in Start and unloaded in OnDestroy. Target i maps to wallpaper number i + 1, padded
 * to two digits in names.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class WallpaperController : MonoBehaviour
{

    private const int WALLPAPER_COUNT = 5;

    public GameObject[] targets;

    private Texture2D[] mThumbnails;

	// Use this for initialization
	void Start ()
	{
	    // The thumbnail count follows the number of targets, and each target needs a renderer.
	    mThumbnails = new Texture2D[this.targets.Length];

	    for (int i = 0; i < mThumbnails.Length; i++)
	    {
	        mThumbnails[i] = (Texture2D) Resources.Load(this.GetWallpaperThumbnailResourcePathForIndex(i + 1), typeof(Texture2D));
	        this.targets[i].renderer.material.mainTexture = this.mThumbnails[i];
            this.targets[i].renderer.material.color = Color.red;
        }
	}

    void OnDestroy()
    {
        for (int i = 0; i < this.mThumbnails.Length; i++)
        {
            Resources.UnloadAsset(this.mThumbnails[i]);
        }

        this.mThumbnails = null;
    }

    void Update()
    {
        int index = -1;
        RaycastHit hit;

        if (Application.isEditor)
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                // Array.IndexOf gives -1 when the hit object is not a target, so nothing is
                // highlighted.
                index = Array.IndexOf(this.targets, hit.collider.gameObject);
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.touches[0].position), out hit))
                {
                    index = Array.IndexOf(this.targets, hit.collider.gameObject);
                }
            }
        }

        DebugConsole.Write("Index: " + index);

        for (int i = 0; i < this.targets.Length; i++)
        {
            if (index == i)
            {
                // On a device, index is set only when a touch exists, so touches[0] is present
                // here.
                if ((!Application.isEditor && Input.touches[0].phase == TouchPhase.Ended) || (Application.isEditor && Input.GetMouseButtonDown(0)))
                {
                    // This squash is eased back toward (4, 2, 1) by the line at the end of the
                    // loop, which gives a pop.
                    this.targets[i].transform.localScale = new Vector3(2, 1, 1);
                    StartCoroutine(SaveWallpaperToPhone(index + 1));
                }

                this.targets[i].renderer.material.color = Color.white;
            }
            else
            {
                this.targets[i].renderer.material.color = Color.red;
            }

            // Every target eases toward (4, 2, 1) at up to 10 units per second.
            this.targets[i].transform.localScale = Vector3.MoveTowards(this.targets[i].transform.localScale, new Vector3(4, 2, 1), Time.deltaTime * 10f);
        }
    }

    private IEnumerator SaveWallpaperToPhone(int index)
    {
        Debug.Log("WallpaperController.SaveWallpaperToPhone");

        Debug.Log("> Loading wallaper...");

        // load the actual image texture from the packed resources:
        var wallpaper = (Texture2D) Resources.Load(this.GetWallpaperResourcePathForIndex(index), typeof(Texture2D));

        // Index 3 gives Wallpaper_03.png and index 12 gives Wallpaper_12.png.
        var outpath = Application.persistentDataPath + "/Wallpaper_" + (index < 10 ? "0" + index : index.ToString()) + ".png";
        Debug.Log("> Loaded, writing out to persistent path " + outpath);
        
        File.WriteAllBytes(outpath, wallpaper.EncodeToPNG());
        Resources.UnloadAsset(wallpaper);

        Debug.Log("> Wallpaper written out to file, saving to phone library...");

        yield return StartCoroutine(ScreenshotManager.SaveExisting(outpath, false));
    }

    private string GetWallpaperOutputPathForIndex(int index)
    {
        return Application.persistentDataPath + "/Wallpaper_" + (index < 10 ? "0" + index : index.ToString()) + ".png";
    }

    private string GetWallpaperResourcePathForIndex(int index)
    {
        // Index 5 gives "Wallpapers/05".
        return "Wallpapers/" + (index < 10 ? "0" + index : index.ToString());
    }

    private string GetWallpaperThumbnailResourcePathForIndex(int index)
    {
        return "Wallpapers/" + (index < 10 ? "0" + index : index.ToString()) + "_thumb";
    }
}
