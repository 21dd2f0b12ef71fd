/*
 * Holds the onboarding, tutorial and event flags and an email, and converts them to and from a
 * list of key/value properties. ConvertToJSON packs the fields into m_settingsDictionary and
 * writes a "properties=[...]" string. ConvertFromJSON fills the dictionary from a JSON array, then
 * UnpackData parses the values back into fields and sets the Profile tutorial pages. Instance
 * finds the component in the scene or creates one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UserSettingsManager : MonoBehaviour {

    /// <summary>
    /// Enum values index m_settingsKey, so the order of the names must match the order of the key
    /// strings.
    /// </summary>
    public enum Settings
    {
        KEY_ON_BOARDING = 0,
        KEY_TUTORIAL,
        KEY_EVENT_CHALLENGE,
        KEY_CYVERA_EMAIL
    };

    private static UserSettingsManager m_instance;

    private bool m_isOnboardingDone = false;
    private bool m_isTutorialDone = false;
    private bool m_isEventDone = false;
    private string[] m_settingsKey = new string[]{	"on_boarding", 
                                                    "tutorial",
                                                    "event_challenge",
                                                    "email"
                                                    };
    private Dictionary<string, string> m_settingsDictionary = new Dictionary<string, string>();

    private string m_cyveraEmail = string.Empty;

    public static UserSettingsManager Instance
    {
        get
        {
            // Searches the scene first and only creates a new GameObject when none exists.
            if(m_instance == null) 
            {
                m_instance = GameObject.FindObjectOfType<UserSettingsManager>();
                if(m_instance == null)
                {
                    GameObject obj = new GameObject("UserSettingsManager");
                    m_instance = obj.AddComponent<UserSettingsManager>();
                }
            }
            return m_instance;
        }
    }

    public bool IsOnboardingDone
    {
        get { return m_isOnboardingDone; }
        set { m_isOnboardingDone = value; }
    }

    public bool IsTutorialDone
    {
        get { return m_isTutorialDone; }
        set { m_isTutorialDone = value; }
    }

    public bool IsEventDone
    {
        get { return m_isEventDone; }
        set { m_isEventDone = value; }
    }

    public string CYVERAEmail
    {
        get { return m_cyveraEmail; }
        set { m_cyveraEmail = value; }
    }

    public string[] SettingsKey
    {
        get { return m_settingsKey; }
    }

    public string ConvertToJSON()
    {
        PackData();

        string userSettings = string.Empty;

        userSettings = "properties=[";
        // Bounded by the dictionary count (4 after PackData) but indexed by key position; a comma
        // goes before each item after the first. A flag is written as "True" or "False", giving
        // {"property_key":"tutorial","property_value":"True"}.
        for (int i=0; i<m_settingsDictionary.Count; i++)
        {
            if (i != 0)
            {
                userSettings = userSettings + ",";
            }
            if (m_settingsDictionary.ContainsKey(m_settingsKey[i]) == true)
                userSettings = userSettings +
                        "{\"property_key\":\"" + m_settingsKey[i] + "\"," +
                        "\"property_value\":\"" + m_settingsDictionary[m_settingsKey[i]] + "\"}";
        }
        userSettings = userSettings + "]";

        return userSettings;
    }

    public void ConvertFromJSON(JsonData p_data)
    {
        m_settingsDictionary.Clear();

        for (int i = 0; i < p_data.Count; i++)
        {
            JsonData property = p_data[i];
            // Dictionary.Add throws if the same property_key appears twice in the array.
            m_settingsDictionary.Add(property["property_key"].ToString(), property["property_value"].ToString());
        }

        UnpackData();
    }

    private void PackData()
    {
        m_settingsDictionary.Clear();

        m_settingsDictionary.Add(m_settingsKey[(int)Settings.KEY_ON_BOARDING], m_isOnboardingDone.ToString());
        m_settingsDictionary.Add(m_settingsKey[(int)Settings.KEY_TUTORIAL], m_isTutorialDone.ToString());
        m_settingsDictionary.Add(m_settingsKey[(int)Settings.KEY_EVENT_CHALLENGE], m_isEventDone.ToString());
        m_settingsDictionary.Add(m_settingsKey[(int)Settings.KEY_CYVERA_EMAIL], m_cyveraEmail);
    }

    private void UnpackData()
    {
        // All four keys must be present or the lookup throws KeyNotFoundException. bool.Parse
        // accepts "True" or "true" and throws FormatException on anything else.
        m_isOnboardingDone  = bool.Parse(m_settingsDictionary[m_settingsKey[(int) Settings.KEY_ON_BOARDING]]);
        m_isTutorialDone    = bool.Parse(m_settingsDictionary[m_settingsKey[(int)Settings.KEY_TUTORIAL]]);
        m_isEventDone       = bool.Parse(m_settingsDictionary[m_settingsKey[(int)Settings.KEY_EVENT_CHALLENGE]]);
        m_cyveraEmail          = m_settingsDictionary[m_settingsKey[(int)Settings.KEY_CYVERA_EMAIL]];

        if(m_isOnboardingDone)
        {
            Profile.SetPreGameTutCurrPage((int)CardsBoostsTutorialSteps.End);
        }
        else
        {
            Profile.ResetPreGameTutCurrPage();
        }

        if(m_isTutorialDone)
        {
            Profile.SetInGameTutorialCurrentPage(100);
        }
        else
        {
            Profile.ResetInGameTutorialCurrentPage();
        }

        // Cleared after unpacking, so the dictionary holds data only during a conversion.
        m_settingsDictionary.Clear();
    }
}
