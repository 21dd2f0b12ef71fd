/*
 * Runs an ordered list of Action steps one after another. Callers add steps and callbacks, then
 * StartProcess invokes the first step. In auto mode each step reports its result through
 * CheckCurrentProcess, which either moves to the next step or fails. Manual mode ignores those
 * reports, so the caller drives NextProcess. After the last step, Success resets the state, clears
 * the callbacks and then invokes the saved success callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProcessManager : MonoBehaviour {
    public enum ProcessType
    {
        /// <summary>
        /// The value while no process is running; Reset puts it back.
        /// </summary>
        TYPE_INVALID = -1,
        TYPE_AUTO,
        TYPE_MANUAL
    }

    private static ProcessManager m_instance = null;
    private Action m_successCallback = null;
    private Action m_failedCallback = null;

    private bool m_bIsProcessOngoing = false;

    private List<Action> m_actions = new List<Action>();
    /// <summary>
    /// -1 means no step is running.
    /// </summary>
    private int m_processIndex = -1;
    private ProcessType m_processType = ProcessType.TYPE_INVALID;

    public static ProcessManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as null, so access
            // after destruction finds or creates a new one.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(ProcessManager)) as ProcessManager;
                if (m_instance == null)
                {
                    GameObject goProcessMngr = new GameObject("ProcessManager");
                    m_instance = goProcessMngr.AddComponent<ProcessManager>();
                }
            }
            return m_instance;
        }
    }
    public void SetProcessType(ProcessType p_processType)
    {
        m_processType = p_processType;
    }
    public void AddProcess(Action p_action) { m_actions.Add(p_action); }
    /// <summary>
    /// A second call replaces the earlier callback, so only one success and one failed callback are
    /// kept.
    /// </summary>
    public void AddSuccessCallback(Action p_action) { m_successCallback = p_action; }
    public void AddFailedCallback(Action p_action) { m_failedCallback = p_action; }

    public void StartProcess(ProcessType p_processType = ProcessType.TYPE_AUTO)
    {
        m_processType = p_processType;
        m_bIsProcessOngoing = true;
        m_processIndex = 0;
        // At least one step must have been added, otherwise indexing the empty list throws. A step
        // that reports success right away makes the next step run nested inside this call.
        m_actions[m_processIndex].Invoke();
    }

    public void CheckCurrentProcess(bool p_bIsSuccessful)
    {
        // Reports are ignored outside auto mode and when no process is running.
        if (m_processType != ProcessType.TYPE_AUTO)
            return;

        if (!m_bIsProcessOngoing)
            return;

        if (p_bIsSuccessful)
        {
            NextProcess();
        }
        else
        {
            Failed();
        }
    }

    public void NextProcess()
    {
        // Example: with 2 steps, the index moving from 0 to 1 runs the second step, and moving
        // from 1 to 2 reaches the count, so Success runs.
        ++m_processIndex;
        if (m_processIndex < m_actions.Count)
        {
            m_actions[m_processIndex].Invoke();
        }
        else
        {
            Success();
        }
    }

    public void Success()
    {
        // Reset runs whether or not a callback is set, so no steps or index remain.
        Action successCallback = m_successCallback;
        Reset();
        // Callbacks are cleared before the callback runs, so any it sets for a new process are kept.
        RemoveCallbacks();
        if (successCallback != null)
        {
            successCallback.Invoke();
        }
    }

    public void Failed()
    {
        // Without a failed callback, the steps, index and running flag are left unchanged, and
        // only the callbacks are cleared.
        if (m_failedCallback != null)
        {
            Reset();
            // The failed callback runs before RemoveCallbacks, so any callbacks it sets are
            // cleared straight afterwards.
            m_failedCallback.Invoke();
        }
        RemoveCallbacks();
    }

    public void Reset()
    {
        m_processType = ProcessType.TYPE_INVALID;
        m_bIsProcessOngoing = false;
        m_processIndex = -1;
        // All steps are dropped, so each new process must add its steps again.
        m_actions.Clear();
    }

    public void RemoveCallbacks()
    {
        m_successCallback = null;
        m_failedCallback = null;
    }

    //method to use if want to cancel the current process
    public void CancelProcess()
    {
        // Ends the process without invoking either callback.
        Reset();
        RemoveCallbacks();
    }
}
