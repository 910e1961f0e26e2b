/*
 * Shows a coupon image on this object's renderer, taken from the address returned by
 * Language.Get("4.3.3") and cached as a PNG under the persistent data path. On start, a blank
 * texture is put on the material and a coroutine decides whether to download again. It compares
 * the remote modified date with a timestamp kept in PlayerPrefs. A new download is written to disk
 * and then read back from that file into the same texture; otherwise the cached file is read
 * directly. Download or load errors put the backup texture on the material instead.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class CouponController : MonoBehaviour
{
    public const string LOCAL_FILE_NAME = "CouponTexture.png";

    private Texture2D mTexture = null;
    public Texture2D backupTexture;

    /// <summary>
    /// Filled by CouponNeedsUpdate when the remote date can be read and saved only after a
    /// successful download; otherwise it keeps its default value.
    /// </summary>
    private DateTime mRemoteFileTime;
    public DateTime LastRemoteTimestamp
    {
        get
        {
            if (PlayerPrefs.HasKey("LastRemoteTimestamp"))
            {
                string timeString = PlayerPrefs.GetString("LastRemoteTimestamp");
                try
                {
                    // The value is stored as ToBinary's Int64 in decimal text; a missing or
                    // unparsable value falls back to 1900-01-01, which normally differs from the
                    // remote date and so leads to a download.
                    Int64 result = Convert.ToInt64(timeString);
                    return DateTime.FromBinary(result);
                }
                catch (Exception) {}
            }
            return new DateTime(1900, 1, 1);
        }
        set
        {
            Debug.Log("Saving date " + value + " = " + value.ToString());
            PlayerPrefs.SetString("LastRemoteTimestamp", value.ToBinary().ToString());
            PlayerPrefs.Save();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Created before the coroutine so that both the download path and the file path fill this
        // same object, which is already on the material; LoadImageIntoTexture resizes it to the
        // loaded image.
        mTexture = new Texture2D(128, 128, TextureFormat.RGB24, false);
        this.renderer.material.mainTexture = mTexture;

        StartCoroutine(CheckForUpdates());
    }
    void OnDestroy()
    {
        if (mTexture != null)
        {
            Destroy(mTexture);
        }
    }

    IEnumerator CheckForUpdates()
    {
        Debug.Log("CouponController.CheckForUpdates: Checking for coupon updates...");
        if (CouponNeedsUpdate())
        {
            Debug.Log("CouponController.CheckForUpdates: Coupon needs updates, downloading...");
            yield return StartCoroutine(DownloadRemoteTexture());
        }
        else
        {
            yield return StartCoroutine(LoadTextureFromFile());
        }
    }

    IEnumerator DownloadRemoteTexture()
    {
        Debug.Log("CouponController.DownloadRemoteTexture: " + Language.Get("4.3.3"));
        WWW loader = new WWW(Language.Get("4.3.3"));
        yield return loader;

        if (!String.IsNullOrEmpty(loader.error))
        {
            Debug.LogError("CouponController.DownloadRemoteTexture: Failed to download texture: " + loader.error);
            LoadBackupTexture();
        }
        else if (loader.isDone)
        {
            // Saving the date captured by CouponNeedsUpdate means a later start downloads again
            // only when the remote date changes or the file is gone.
            LastRemoteTimestamp = mRemoteFileTime;

            Debug.Log("CouponController.DownloadRemoteTexture: Download complete, saving: " + LocalFileName);
            // The downloaded texture is re-encoded as PNG and then read back from disk, so a fresh
            // download and a cached start load mTexture the same way.
            File.WriteAllBytes(LocalFileName, loader.texture.EncodeToPNG());
            yield return StartCoroutine(LoadTextureFromFile());
        }
        else
        {
            Debug.LogError("CouponController.DownloadRemoteTexture: Unable to download resource.");
            LoadBackupTexture();
        }
    }

    IEnumerator LoadTextureFromFile()
    {
        Debug.Log("CouponController.LoadTextureFromFile");
        WWW loader = new WWW("file://" + LocalFileName);
        yield return loader;

        if (!String.IsNullOrEmpty(loader.error))
        {
            Debug.Log("CouponController.LoadTextureFromFile: Unable to load local texture: " + loader.error);
            LoadBackupTexture();
        }
        else
        {
            loader.LoadImageIntoTexture(mTexture);
        }
    }

    void LoadBackupTexture()
    {
        // Swaps the material's texture rather than filling mTexture, which stays allocated until
        // OnDestroy frees it.
        this.renderer.material.mainTexture = backupTexture;
    }

    /// <summary>
    /// Returns false only when the local file exists and the remote date equals the saved
    /// timestamp, for example both being the same instant. A missing file, an unreadable remote
    /// date or any difference returns true. It also stores the remote date for
    /// DownloadRemoteTexture to save.
    /// </summary>
    public bool CouponNeedsUpdate()
    {
        if (!File.Exists(LocalFileName))
        {
            Debug.Log("CouponController.CouponNeedsUpdate: Local file does not exist.");
            DateTime? date = Helpers.GetRemoteFileModifiedDate(Language.Get("4.3.3"));
            if (date != null)
            {
                mRemoteFileTime = date.Value;
            }
            return true;
        }
        else
        {
            DateTime? remoteDate = Helpers.GetRemoteFileModifiedDate(Language.Get("4.3.3"));
            DateTime saved = LastRemoteTimestamp;
            Debug.Log("CouponController.CouponNeedsUpdate: Last saved update: " + saved);
            if (remoteDate != null)
            {
                DateTime remote = remoteDate.Value;
                mRemoteFileTime = remote;

                Debug.Log("CouponController.CouponNeedsUpdate: Remote date: " + remote);
                // Exact equality: a remote date either earlier or later than the saved one
                // triggers a download.
                if (remote.Equals(saved))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        return true;
    }

    DateTime? GetLocalCouponModifiedDate()
    {
        if (File.Exists(LocalFileName))
        {
            return File.GetCreationTime(LocalFileName);
        }
        return null;
    }

    public string LocalFileName
    {
        get 
        { 
            return Application.persistentDataPath + "/" + LOCAL_FILE_NAME;
        }
    }
}
