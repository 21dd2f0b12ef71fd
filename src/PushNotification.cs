/*
 * Keeps a push device token as static state. SetToken turns raw token bytes into an uppercase hex
 * string with the separators removed and stores it, and GetPushToken returns the stored value,
 * which stays empty until a token is set.
 */
using UnityEngine;
using System;
using System.Diagnostics.CodeAnalysis;

public class PushNotification
{
  static readonly string KEY_DEVICE_TOKEN = "DeviceToken";

  static string s_strToken = string.Empty;
  static bool s_bOnce = false;
  static bool s_bInitDone = false;

  public static bool Init()
  {
    if (s_bInitDone == true)
      return true;

    return false;
  }

  public static string GetPushToken()
  {
    return s_strToken;
  }

  public static void UpdateToken()
  {
  }

  static void SetToken( byte[] p_token )
  {
    string strToken = string.Empty;

    if( ConvertToString( p_token, out strToken ) == true )
    {
      s_strToken = strToken;
    }
    else
    {
      s_strToken = string.Empty;
    }
  }

  static bool ConvertToString( byte[] p_token, out string p_strToken )
  {
    // For the bytes {0x0A, 0xFF}, BitConverter gives "0A-FF", which becomes "0AFF".
    p_strToken = BitConverter.ToString( p_token ).Replace( "-", string.Empty );
    p_strToken = p_strToken.Replace( " ", string.Empty );

    if( p_strToken != null )
      return true;

    return false;
  }

}
