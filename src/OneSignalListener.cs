/*
 * Static wrappers around the OneSignal SDK: Initialize registers with the two constants and
 * HandleNotification, and GetIdsAvailable asks for the user ID and push token and logs both.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneSignalListener : MonoBehaviour
{	
	public const string APP_ID = "YOUR_ONESIGNAL_APP_ID";
	public const string PROJECT_NUMBER = "YOUR_GOOGLE_PROJECT_NUMBER";	

	private string m_pushToken = string.Empty;

	public static void Initialize()
	{
		OneSignal.Init(APP_ID, PROJECT_NUMBER, HandleNotification);
	}

	public static void GetIdsAvailable()
	{
		OneSignal.GetIdsAvailable(IdsAvailable);
	}

	/// <summary>
	/// Called for each notification the SDK delivers; it ignores the message and data and writes
	/// only a log line.
	/// </summary>
	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		Debug.Log("One Signal initialized!");
	}

	private static void IdsAvailable(string userID, string pushToken)
	{
		Debug.Log("UserID:" + userID);
		Debug.Log("pushToken:" + pushToken);
	}
}
