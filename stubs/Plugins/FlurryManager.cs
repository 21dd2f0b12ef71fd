// Stand-in for the Flurry analytics plug-in's FlurryManager component. Nothing is sent: every
// event, error and session restart is written to the log.
using System.Collections;
using System.Text;
using UnityEngine;

public class FlurryManager : MonoBehaviour
{
    public static FlurryManager instance;

    public string apiKey_iPhone;
    public string apiKey_iPad;
    public string apiKey_Android;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void RestartSession()
    {
        Debug.Log("[Flurry] session restarted, key: " + apiKey_Android);
    }

    public static void logEvent(string eventName)
    {
        Debug.Log("[Flurry] event: " + eventName);
    }

    public static void logEvent(string eventName, Hashtable parameters)
    {
        StringBuilder sb = new StringBuilder("[Flurry] event: ").Append(eventName);
        foreach (DictionaryEntry entry in parameters)
        {
            sb.Append(" | ").Append(entry.Key).Append('=').Append(entry.Value);
        }
        Debug.Log(sb.ToString());
    }

    public static void onError(string errorId, string message, string domain)
    {
        Debug.Log("[Flurry] error: " + errorId + " | " + message + " | " + domain);
    }

    public static void setCrashReporting(bool enable)
    {
        Debug.Log("[Flurry] crash reporting: " + enable);
    }
}
