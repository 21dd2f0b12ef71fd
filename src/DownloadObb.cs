/*
 * Gets the Android main expansion file ready before loading the game scene. It fetches the file if
 * missing, polls until its path exists, loads it through the WWW cache and then opens the scene.
 * Status reaches the UI text only for calls passed a true flag.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class DownloadObb : MonoBehaviour
{
    private const bool LOG_FORCED = false;
    
    
    [SerializeField]
    private Text m_text = null;

    /// <summary>
    /// With LOG_FORCED false, calls that omit the flag change nothing on screen; only forced
    /// messages such as the loading notices appear.
    /// </summary>
    private void Log(string p_log, bool p_bForced = LOG_FORCED)
    {
       if(p_bForced == false)
           return;
       
       m_text.text = p_log;
    }
    
    void Awake()
    {
        Log(string.Empty, true);
    }
    
    private string m_expPath;
    private bool downloadStarted = false;

    void Start()
    {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            Log("Use GooglePlayDownloader only on Android device!");
        }
        else
        {
            m_expPath = GooglePlayDownloader.GetExpansionFilePath();
            if (m_expPath == null)
            {
                Log("External storage is not available!");
            }
            else
            {
                string mainPath = GooglePlayDownloader.GetMainOBBPath(m_expPath);
                Log("Expansion File Path: " + m_expPath);
                Log("Main OBB Path: " + mainPath);
                
                if (mainPath != null)
                {
                    Log("Loading Game Contents...", true);
                    StartCoroutine(LoadLevel());
                }
                else
                {
                    Log("Downloading Game Contents...", true);
		            GooglePlayDownloader.FetchOBB();
                    StartCoroutine(LoadLevel());
                }
            }
        }
    }

    protected IEnumerator LoadLevel()
    {
        string mainPath = null;

        // Polls every half second, with no limit, until the main file path is reported.
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(m_expPath);
            
            Log("Waiting for Main OBB Path: " + mainPath);
        }
        while (mainPath == null);
        
        string uri = "file://" + mainPath;
        Log("Downloading " + uri);
        // Version 0 is the cache version passed with the URI. On error only an unforced log runs,
        // so the screen keeps the last forced message.
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
        yield return www;

        if (www.error != null)
        {
            Log("Error: " + www.error);
        }
        else
        {
            Application.LoadLevel("SlamCity");
        }
    }
}
