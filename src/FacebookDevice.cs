/*
 * Holds a device's operating system and hardware strings. Both constructors run Init, which sets
 * both strings to empty, so the two getters return empty strings.
 */
using UnityEngine;

public class FacebookDevice
{
    string m_strOperatingSystem;
    string m_strHardWare;

    public FacebookDevice(string p_strJson)
    {
        Init();
    }

    public FacebookDevice(FacebookDevice p_pFBDevice)
    {
        Init();
    }

    bool Init()
    {
        m_strHardWare = string.Empty;
        m_strOperatingSystem = string.Empty;

        return true;
    }

    public string GetOperatingSystem()
    {
        return m_strOperatingSystem;
    }

    public string GetHardWare()
    {
        return m_strHardWare;
    }
}
