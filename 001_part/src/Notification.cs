/*
 * An immutable message carrying a sender, a name and an optional value. The static Emit overloads
 * build one and pass it straight to Dispatch.Broadcast.
 */
using UnityEngine;

public class Notification
{
	private string mMessage;
	private Object mSender;
	private Object mValue;
	
	public Notification(Object sender, string message, Object value)
	{
		mSender = sender;
		mMessage = message;
		mValue = value;
	}
	
	public static Notification Create(Object sender, string message)
	{
		return Create(sender, message, null);
	}
	
	public static Notification Create(Object sender, string message, Object value)
	{
		return new Notification(sender, message, value);
	}
	
	public static void Emit(Object sender, string message)
	{
		Dispatch.Broadcast(Create(sender, message));
	}
	
	public static void Emit(Object sender, string message, Object value)
	{
		Dispatch.Broadcast(Create(sender, message, value));
	}
	
	public Object Sender
	{
		get { return mSender; }
	}
	
	public string Message
	{
		get { return mMessage; }
	}
	
	/// <summary>
	/// The value is a UnityEngine.Object, so anything sent as a value, such as BadgeReference or
	/// GameLevelReference, must derive from it.
	/// </summary>
	public UnityEngine.Object Value
	{
		get { return mValue; }
	}
	
}
