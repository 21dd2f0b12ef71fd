/*
 * Draws an on-screen test panel with Unity's immediate-mode GUI. Fixed buttons initialize the
 * service, show and reset achievements, and show leaderboards. A grid of buttons then reports any
 * single achievement as complete, or posts a random score to any leaderboard. Everything goes
 * through GameServiceHelper, so it tests whichever platform that helper forwards to.
 */
using UnityEngine;
using System;

public class GameServiceUI : MonoBehaviour
{
    private const int ACH_ROWS = 20;
    private const int BTN_ALLOW = 5;
    private const int BTN_WIDTH = 250;
    private const int BTN_HEIGHT = 40;

    void OnGUI()
    {
        int x = Screen.width - 120;

        // Because of else-if, the Show Achievements button is not drawn in a frame where
        // Initialize was clicked.
        if (GUI.Button(new Rect(BTN_ALLOW + 500, BTN_ALLOW, BTN_WIDTH, BTN_HEIGHT), "Initialize"))
        {
            GameServiceHelper.InitializeService();
        }
        else if (GUI.Button(new Rect(BTN_ALLOW + 500, BTN_ALLOW + 45, BTN_WIDTH, BTN_HEIGHT), "Show Achievements"))
        {
            GameServiceHelper.ShowAchievements();
        }

        if (GUI.Button(new Rect(BTN_ALLOW + 500, BTN_ALLOW + 80, BTN_WIDTH, BTN_HEIGHT), "Reset All Achievements"))
        {
            GameServiceHelper.ResetAllAchievements();
        }

        if (GUI.Button(new Rect(BTN_ALLOW + 500, BTN_ALLOW + 120, BTN_WIDTH, BTN_HEIGHT), "Show Leaderboards"))
        {
            GameServiceHelper.ShowLeaderboard();
        }

        // Buttons fill columns of 20. For example, i = 23 goes to column 1 (23 / 20), x = 5 + 255
        // + 250 = 510, and row 3 (23 % 20), y = 5 + 3 * 45 = 140.
        for (int i = 0; i < (int)AchievementType.COUNT; ++i)
        {
            if (GUI.Button(new Rect(
                BTN_ALLOW + (i / ACH_ROWS * (BTN_ALLOW + BTN_WIDTH)) + BTN_WIDTH,
                BTN_ALLOW + (i % ACH_ROWS * (BTN_ALLOW + BTN_HEIGHT)),
                BTN_WIDTH, BTN_HEIGHT), ((AchievementType)i).ToString()))
            {
                GameServiceHelper.ReportAchievement((AchievementType)i);
            }
        }

        for (int i = 0; i < (int)LeaderboardType.COUNT; ++i)
        {
            // Same grid as the achievements, shifted 500 pixels to the right.
            if (GUI.Button(new Rect(
                BTN_ALLOW + (i / ACH_ROWS * (BTN_ALLOW + BTN_WIDTH)) + BTN_WIDTH + 500,
                BTN_ALLOW + (i % ACH_ROWS * (BTN_ALLOW + BTN_HEIGHT)),
                BTN_WIDTH, BTN_HEIGHT), ((LeaderboardType)i).ToString()))
            {
                // The integer Random.Range gives a score from 100 to 999.
                GameServiceHelper.ReportLeaderboard((LeaderboardType)i, UnityEngine.Random.Range(100, 1000));
            }
        }
    }
}
