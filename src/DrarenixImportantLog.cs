/*
 * Keeps a lazily created singleton, kept across scene loads, that draws debug text with OnGUI from
 * two lists. Log adds timestamped entries to the instance list and removes each one after its own
 * scaled-time delay. Turning on ShowAllLogging copies every Unity log message into the static
 * list, where each entry lasts five real seconds and then until no finger is down. OnGUI draws
 * actors with navigation trouble first, then the Log entries, then the copied messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrarenixImportantLog : MonoBehaviour
{
    public static List<string> shownAllLogs = new List<string>();

    private static bool m_ShowStackTracesWhileLogging = false;
    public static bool ShowStackTracesWhileLogging
    {
        get { return m_ShowStackTracesWhileLogging; }
        // The setter always pushes the stack trace type, even when the value is unchanged.
        set
        {
            if (value)
            {
                DrarenixRuntimeOptimizer.SetGlobalStackTraceLogType(StackTraceLogType.ScriptOnly);
            }
            else
            {
                DrarenixRuntimeOptimizer.SetGlobalStackTraceLogType(StackTraceLogType.None);
            }

            m_ShowStackTracesWhileLogging = value;
        }
    }


    private static bool m_showAllLogging = false;
    public static bool ShowAllLogging
    {
        get { return m_showAllLogging; }
        set
        {
            // Without this guard, setting true twice would subscribe the handler twice, and every
            // message would be stored twice.
            if (value == m_showAllLogging)
            {
                return;
            }

            if (value)
            {
                // The main-thread event, since this handler touches shared lists and starts
                // coroutines.
                Application.logMessageReceived += OnGotAnyLog;
                
            }
            else
            {
                Application.logMessageReceived -= OnGotAnyLog;
            }

            m_showAllLogging = value;
        }
    }

    static void OnGotAnyLog(string condition, string stackTrace, LogType type)
    {
        // A warning logged at 12.3456 s becomes [Warning 12.35]text.
        string _strToLog = "[" + type + " " + Time.realtimeSinceStartup.ToString("0.00") + "]" + condition;
        if (ShowStackTracesWhileLogging)
        {
            _strToLog += "\n" + stackTrace;
        }
        shownAllLogs.Add(_strToLog);
        MakeInstanceIfMissing();
        // Each entry gets its own removal coroutine on the singleton, which MakeInstanceIfMissing
        // has just made sure exists.
        instance.StartCoroutine(RemoveLogSoon(_strToLog));
    }

    static IEnumerator RemoveLogSoon(string str)
    {
        yield return new WaitForSecondsRealtime(5f);
        while (Input.touchCount>0)
        {
            yield return null; //wait till not touching
        }
        // Removes the first equal string, so identical entries each still remove exactly one copy.
        shownAllLogs.Remove(str);
    }
    
    public static bool shouldNoticeablyDebugNav = false;
    
    private static DrarenixImportantLog instance;
    public List<string> loggeds = new List<string>();
    
    public static void Log(string inStr,float stayInLogFor=5f)
    {
        MakeInstanceIfMissing();
        instance.LogInstance(inStr,stayInLogFor);
    }

    private static void MakeInstanceIfMissing()
    {
        if (instance == null)
        {
            instance = new GameObject("DrarenixImportantLog").AddComponent<DrarenixImportantLog>();
            DontDestroyOnLoad(instance.gameObject);
        }
    }

    public void LogInstance(string inStr, float stayInLogFor=5f)
    {
        string _strToLog = Time.realtimeSinceStartup + " DrarenixImportantLog:" + inStr;
        // With ShowAllLogging on, this Debug.Log also reaches OnGotAnyLog, so the text shows in
        // both lists.
        Debug.Log(_strToLog);
        loggeds.Add(_strToLog);
        
        StartCoroutine(RemoveAfterTime(_strToLog,stayInLogFor));
    }

    IEnumerator RemoveAfterTime(string inSTR,float stayInLogFor)
    {
        // This uses scaled time, unlike RemoveLogSoon, so while Time.timeScale is zero these
        // entries stay on screen.
        yield return new WaitForSeconds(stayInLogFor);
        loggeds.Remove(inSTR);
    }

    void OnGUI()
    {
        // This setting hides everything below, the nav list included.
        if (MendelTools.GlobalGameSettings.disableAllDebugs)
        {
            return;
        }
        if (shouldNoticeablyDebugNav)
        {
            bool _hasPritnedTitle = false;
            foreach (TalvaTix.ActorController _ActorController in MendelTools.ActorTracker.Actors)
            {
                if (!_ActorController.gameObject.activeInHierarchy)
                {
                    continue;
                }
                // An active actor is listed when it has had nav difficulty for at least two
                // seconds, or when it has the destination override set.
                if (_ActorController.hasHadNavDifficultiesForTimer < 2f && !_ActorController.overrideDestModeToDestPropTemp )
                {
                    continue;
                }

                if (!_hasPritnedTitle)
                {
                    _hasPritnedTitle = true;
                    GUILayout.Label("###ACTORS WITH POSSIBLE NAV ISSUES###");
                }
                string _forText = "for:"+_ActorController.hasHadNavDifficultiesForTimer.ToString("0.00")+" "+_ActorController.lastNavDifficultyType.ToString();
                if (_ActorController.overrideDestModeToDestPropTemp )
                {
                    // The override label replaces the timer text.
                    _forText = "overrideDestModeToDestPropTemp";
                }
                
                GUILayout.Label(_ActorController.name + "\t"+_forText);
            }

            // The footer appears only when at least one actor was listed.
            if (_hasPritnedTitle)
            {
                GUILayout.Label("#################################");
                GUILayout.Space(20f);
            }
        }
        
        
        
        //FIRST LETS PRINT THE IMPORTANT LOGS, THEY ARE LESS
        for (int i = 0; i < loggeds.Count; i++)
        {
            GUILayout.Label(loggeds[i]);
        }

        if (ShowAllLogging)
        {
            GUILayout.Space(20f);
            foreach (var _shownLog in shownAllLogs)
            {
                GUILayout.Label(_shownLog);
            }
        }
        
    }
}
