/*
 * On-screen message list: any code appends text through the static AddMessage, and OnGUI draws a
 * Clear button and then every message as a label.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour {

    /// <summary>
    /// Static, so all instances and callers share one list.
    /// </summary>
    private static List<string> m_messages = new List<string>();

    public static List<string> Messages
    {
        get { return m_messages; }
    }

    public static void AddMessage(string p_message)
    {
        m_messages.Add(p_message);
    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(0, 50, 100, 25), "Clear") == true)
        {
            m_messages.Clear();
        }

        if (m_messages.Count <= 0)
            return;

        for (int i = 0; i < m_messages.Count;i++)
        {
            // Message i is drawn at y = 100 + 25*i, so the third message (i = 2) appears at y =
            // 150.
            GUI.Label(new Rect(0, 25*i+ 100, 1000, 25), m_messages[i]);
        }
    }
}
