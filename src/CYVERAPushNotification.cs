/*
 * Thin static wrapper over PushNotification: Init and Update forward directly, and GetToken
 * returns the platform push token.
 */
using UnityEngine;

public class CYVERAPushNotification
{
	public static bool Init()
	{
		return PushNotification.Init();
	}

	public static void Update()
	{
		PushNotification.UpdateToken();
	}

	public static string GetToken()
	{
		string token = PushNotification.GetPushToken();
		if(string.Compare(token, string.Empty) == 0)
		{
			return string.Empty;
		}
		return token;
	}
}
