/*
 * Shows a coupon image on this object's material. On start it first restores the image cached in
 * PlayerPrefs, if there is one, and then downloads a fresh one from a localized URL. A successful
 * download replaces the texture and overwrites the cache as base64 PNG text under "coupon",
 * "coupon_w" and "coupon_h", the three keys RetriveTexture reads back.
 */
using UnityEngine;
using System.Collections;

public class DownloadCoupon : MonoBehaviour
{
	private Texture2D mCachedTexture;

	void Start()
	{
		string oldSource = PlayerPrefs.GetString("coupon", string.Empty);
		if(oldSource != string.Empty)
			renderer.material.mainTexture = mCachedTexture = RetriveTexture("coupon");
		StartCoroutine(StartDownload());
	}






	private IEnumerator StartDownload()
	{
		string couponUrl = Language.Get("4.3.3");
		WWW www = new WWW (couponUrl);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error))
		{
			// The cached image stays until a download has succeeded; the texture it replaces is freed.
			Destroy(mCachedTexture);
			renderer.material.mainTexture = new Texture2D (1024, 1024, TextureFormat.RGB24, false);
			www.LoadImageIntoTexture( renderer.material.mainTexture as Texture2D);
			Texture2D tex = renderer.material.mainTexture as Texture2D;

			// PlayerPrefs holds only strings and numbers, so the pixels are re-encoded as PNG and
			// then as base64 text.
			byte[] byteArray = tex.EncodeToPNG ();
			string base64String = System.Convert.ToBase64String (byteArray);
			
			// The cache is only overwritten when the download succeeded.
			PlayerPrefs.SetString("coupon", base64String);
			PlayerPrefs.SetInt("coupon_w", tex.width);
			PlayerPrefs.SetInt("coupon_h", tex.height);	
		}
	}
	
	
	public Texture2D RetriveTexture(string savedImageName)
	{
		string str_imageData = PlayerPrefs.GetString(savedImageName);
		int w = PlayerPrefs.GetInt(savedImageName + "_w");
		int h = PlayerPrefs.GetInt(savedImageName + "_h");

		byte[] bytes = System.Convert.FromBase64String (str_imageData);
	
		Texture2D tex2d = new Texture2D(w, h);	
		tex2d.LoadImage(bytes);
		return tex2d;
	}
}
