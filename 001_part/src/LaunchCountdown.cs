/*
 * Counts down to a launch date and sends the remaining time to timerObject as "Type" text every
 * frame, formatted like "dd : hh : mm : ss". Start reads the date from a localized string, and if
 * the date has already passed, the object destroys itself.
 */
using UnityEngine;
using System;

public class LaunchCountdown : MonoBehaviour 
{
	public GameObject timerObject;
	private DateTime target = new DateTime(2014,1,1);
	private static string TIMEUNIT_LABEL_DAYS = ":";
	private static string TIMEUNIT_LABEL_HOURS = ":";
	private static string TIMEUNIT_LABEL_MINUTES = ":";
	private static string TIMEUNIT_LABEL_SECONDS = "";
	
	private string GetTimeStringComponent(float value, string singular)
	{
		// Pads single digits, so 5 with ":" becomes "05 :", while a day count of 100 or more keeps
		// all its digits.
		return (value < 10 ? "0" : String.Empty) + value + " " + singular;
	}
	
	private string GetTimeUntilLaunch()
	{
		DateTime cur = DateTime.Now;
		TimeSpan span = target.Subtract(cur);
		if (span.TotalSeconds <= 0)
			return "00 : 00 : 00 : 00";

		string timeDiff = String.Empty;

		timeDiff += GetTimeStringComponent(span.Days,TIMEUNIT_LABEL_DAYS) + " ";
		timeDiff += GetTimeStringComponent(span.Hours,TIMEUNIT_LABEL_HOURS) + " ";
		timeDiff += GetTimeStringComponent(span.Minutes,TIMEUNIT_LABEL_MINUTES) + " ";
		timeDiff += GetTimeStringComponent(span.Seconds,TIMEUNIT_LABEL_SECONDS);
		
		return timeDiff;
	}
	
	private void InitializeCLock()
	{
		string dateString = Language.Get("2.0.6");
		if(DateTime.TryParse(dateString,out target))
		{
			Debug.Log(target);
		}
		
		// This matches only the all-zero string returned once the target has passed.
		if(GetTimeUntilLaunch() == "00 : 00 : 00 : 00")
			Destroy(this.gameObject);
	}
	
	
	void Start()
	{
		InitializeCLock();
	}
	
	void Update () 
	{
		string currentValue = GetTimeUntilLaunch();
		timerObject.SendMessage("Type", currentValue );
	}
}
