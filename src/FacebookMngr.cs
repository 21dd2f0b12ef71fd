/*
 * Static wrapper over the Facebook SDK's FB class that brackets each init, login, logout and Graph
 * API call with +/- trace messages, printed only after EnableFBLogs(true). Initialization is
 * tracked twice, by a flag set through SetFBInitComplete and by the SDK's own IsInitialized, and
 * HasFBInit needs both. Login status is read straight from the SDK, while the local login flag is
 * only written, by Logout and SetFBLogin.
 */
using Facebook;
using System.Collections.Generic;
using UnityEngine;


public class FacebookMngr
{
    static bool m_bIsDebugLogEnabled = false;
    static bool m_bIsFBInit = false;
    static bool m_bIsLogin = false;

    public static void EnableFBLogs(bool p_bool)
    { 
        m_bIsDebugLogEnabled = p_bool;
    }

    public static void FBDebugLog(string p_str)
    { 
        if(m_bIsDebugLogEnabled)
        {
            Debug.Log(p_str);
        }
    }

    public static bool Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        FBDebugLog("+FacebookMngr: Init");
        FB.Init(onInitComplete, onHideUnity, authResponse);
        FBDebugLog("-FacebookMngr: Init");
        return true;
    }

    public static void Login(string p_str, FacebookDelegate callback=null)
    {
        FBDebugLog("+FacebookMngr: Login");
        FB.Login(p_str, callback);
        FBDebugLog("-FacebookMngr: Login");
    }

    public static void Logout()
    {
        FBDebugLog("+FacebookMngr: Logout");
        FB.Logout();
        m_bIsLogin = false;
        FBDebugLog("-FacebookMngr: Logout");
    }

    public static bool IsLogin()
    {
        return FB.IsLoggedIn;
    }

    public static void SetFBLogin(bool p_bool)
    {
        m_bIsLogin = p_bool;
    }

    public static bool HasFBInit()
    {
        // Returns false until SetFBInitComplete(true) has been called, even if the SDK reports
        // itself initialized.
        return m_bIsFBInit && FB.IsInitialized;
    }

    public static void SetFBInitComplete(bool p_bool)
    {
        FBDebugLog("+FacebookMngr: SetFBInitComplete");
        m_bIsFBInit = p_bool;
        FBDebugLog("-FacebookMngr: SetFBInitComplete");
    }

    public static void Send(string p_strQuery, HttpMethod p_method, FacebookDelegate p_delegate=null, Dictionary<string, string> p_dict=null)
    {
        FBDebugLog("+FacebookMngr: SendAPI");
        FBDebugLog("FacebookMngr: SendAPI:  Query: " + p_strQuery + " | method: "+p_method );
        // Query, method, callback and parameters pass to FB.API unchanged, and the result arrives
        // through the delegate.
        FB.API(p_strQuery, p_method, p_delegate, p_dict);
        FBDebugLog("-FacebookMngr: SendAPI");
    }

}
