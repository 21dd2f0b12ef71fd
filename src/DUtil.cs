/*
 * Static logging helpers that add a "<Unity> : " prefix and pass messages to Unity's Debug log.
 * Every public method goes through LogMessage, so nothing is logged at all until EnableDebug(true)
 * is called, because ENABLE_DEBUG starts false. The Assert methods only log an error when the
 * condition is false; they never throw or stop execution.
 */
using System;
using UnityEngine;

public class DUtil
{
    private const string DUTIL_UNITY    = "<Unity> : ";

    private static bool ENABLE_DEBUG = false;
    
    public static void EnableDebug(bool bCond) { ENABLE_DEBUG = bCond; }

    public static void Assert(bool condition)             { if (!condition) { LogMessage("FAILED", LogType.Error); } }
    public static void Assert(bool condition, string p_s) { if (!condition) { LogMessage(p_s, LogType.Error); } }
    public static void AssertMessage(string p_s) { LogMessage(p_s, LogType.Error); }
    public static void Log(string p_s)           { LogMessage(p_s, LogType.Log); }
    
    /// <summary>
    /// Stack frame 1 is the method that called DSTART, DFAIL or DEND, so its name is the one logged
    /// before START, FAIL or END.
    /// </summary>
    public static void DSTART() { System.Diagnostics.StackTrace stack = new System.Diagnostics.StackTrace(true);	Log(string.Empty + stack.GetFrame(1).GetMethod().Name + " : START"); }
    public static void DFAIL()  { System.Diagnostics.StackTrace stack = new System.Diagnostics.StackTrace(true);	Log(string.Empty + stack.GetFrame(1).GetMethod().Name + " : FAIL"); }
    public static void DEND()   { System.Diagnostics.StackTrace stack = new System.Diagnostics.StackTrace(true);	Log(string.Empty + stack.GetFrame(1).GetMethod().Name + " : END"); }
    
    public static void LogWarning(string p_s) { LogMessage(p_s, LogType.Warning); }
    public static void LogError(string p_s)   { LogMessage(p_s, LogType.Error); }
    
    /// <summary>
    /// Log the message written if debugger is enabled.
    /// </summary>
    /// <param name="p_s">Text to be written to the log.</param>
    private static void LogMessage(string p_s, LogType p_logType)
    {
        // Gate for the whole class: with debugging off, even errors and failed asserts are dropped
        // silently.
        if (!ENABLE_DEBUG)
            return;

        switch(p_logType)
        {
            // Normal
            case LogType.Log:
                UnityEngine.Debug.Log(DUTIL_UNITY + p_s);
                break;

            // Warning
            case LogType.Warning:
                UnityEngine.Debug.LogWarning(DUTIL_UNITY + p_s);
                break;

            // Error
            case LogType.Error:
            case LogType.Exception:
                // Frame 0 is LogMessage and frame 1 is the public wrapper (LogError, Assert or
                // AssertMessage), so frame 2 is the code that called the wrapper, and its file and
                // method name go into the error.
                System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace(true);
                UnityEngine.Debug.LogError(DUTIL_UNITY +
                                            " Message: \" " + p_s + " \"" +
                                            " at \" " + t.GetFrame(2).GetFileName() + " \"" +
                                            " : Method: \" " + t.GetFrame(2).GetMethod().Name + " \"" +
                                            ".");
                break;
        }        
    }    
}
