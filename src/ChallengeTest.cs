using System.Collections.Generic;
using UnityEngine;
using System.IO;
using challenge;

// Temporary script to quick feed loading targets to lddatabase
public class ChallengeTest : MonoBehaviour 
{
    /// <summary>
    /// Unused by the methods shown here.
    /// </summary>
    private List<LevelChallengeProgress.TargetProgress> listTarget;

    void Start()
    {
        LoadFromXml();
    }

    //Load xml from database
    public void LoadFromXml()
    {
        // Initialize
        Database.Create();
        // Reset and load run before the active challenges are read, so that they are built from
        // fresh data.
        Database.Instance().Reset();
        Database.Instance().LoadData(null);

        // Load ActiveChallenges and Save it
        Database.Instance().LoadActiveChallenges();
        // The challenges just loaded are written back at once.
        Database.Instance().SaveActiveChallenges();
    }
}
