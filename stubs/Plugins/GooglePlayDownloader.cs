// Stand-in for the Google Play APK-expansion (OBB) downloader plug-in. The game does not run on
// Android here, so there is no expansion file to fetch; the main OBB is looked for in the data
// folder only.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return false;
    }

    public static string GetExpansionFilePath()
    {
        return Application.persistentDataPath;
    }

    // The path of a "main.*.obb" file in p_strExpansionFilePath, null when there is none.
    public static string GetMainOBBPath(string p_strExpansionFilePath)
    {
        if (p_strExpansionFilePath == null || !Directory.Exists(p_strExpansionFilePath))
        {
            return null;
        }
        string[] astrFiles = Directory.GetFiles(p_strExpansionFilePath, "main.*.obb");
        return astrFiles.Length > 0 ? astrFiles[0] : null;
    }

    public static void FetchOBB()
    {
        Debug.Log("[GooglePlayDownloader] no store to fetch the expansion file from");
    }
}
