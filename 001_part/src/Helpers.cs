using UnityEngine;
using System.Net;
using System.IO;
using System;

public class Helpers
{
	public Helpers () {}
	
	public static DateTime? GetNTPTime()
	{	
		try
		{
	    	// A failure, a status other than OK, or an unparsable date header all yield null.
	    	// Exceptions are logged, not thrown.
	    	var request = (HttpWebRequest)WebRequest.Create("http://nist.time.gov/timezone.cgi?UTC/s/0");
	
	    	// This call blocks the calling thread until a response arrives.
	    	using (var response = (HttpWebResponse)request.GetResponse())
	        if (response.StatusCode == HttpStatusCode.OK)
	        {
				var ntpTime = System.DateTime.MinValue;
				if(System.DateTime.TryParse(response.GetResponseHeader("DATE"), out ntpTime)) 
				{
					return ntpTime;
				}
			}
		} 
		catch(System.Exception exception)
		{
			Debug.LogError(exception);
		}
		
		return null;
	}
	
	/**
     * Get last modified date of a remote file
     * @param url URL of the file
     * @return Last modified date, or null if unavailable
     */
    public static DateTime? GetRemoteFileModifiedDate(string url)
	{ 
		try {
	    	var request = (HttpWebRequest)WebRequest.Create(url);	
	    	// HEAD fetches only the headers, so the file body is not downloaded.
	    	request.Method = "HEAD";
	    	
	    	
	    	using (var response = (HttpWebResponse)request.GetResponse())
	        if (response.StatusCode == HttpStatusCode.OK)
	        {
				var ntpTime = System.DateTime.MinValue;
				if(System.DateTime.TryParse(response.GetResponseHeader("Last-Modified"), out ntpTime)) 
				{
					return ntpTime;
				}
			}
		} 
		catch(System.Exception exception)
		{
			Debug.LogError(exception);
		}
		
		return null;
	}
	
	/// <summary>
	/// Writes into Application.dataPath, so an existing file with the same name is overwritten.
	/// </summary>
	public static void SaveTextureToFile(Texture2D texture, string fileName)
	{
		// Application.dataPath returns
		// ".../Projects/AssetTest/Assets"
		string filePath = Application.dataPath + "/"+ fileName;
		 
		// Encode texture into PNG
		byte[] bytes = texture.EncodeToPNG();
		 
		// Write to a file in the project folder
		File.WriteAllBytes(filePath, bytes); 
	}
}
