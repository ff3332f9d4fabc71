/*
 * Records the first log messages the app produces, each stamped with seconds since the class was
 * first touched, and later posts them with a device snapshot as form fields. Capture starts from
 * the static constructor. It subscribes to Unity's threaded log event and unsubscribes once ten
 * entries are held. PostDeviceInfoAndLogTailToSheet builds the log text in a fixed order: optional
 * extra data, then up to ten earliest entries, then a marker, then as many newest entries as fit
 * the character budget. The request is then run as a coroutine that logs the outcome.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;


//NOT THREAD SAFE
public static class DeviceInfoAndLogTailSender
{
    /// <summary>
    /// This timer supplies the timestamp on each captured line and is restarted when the static
    /// constructor runs.
    /// </summary>
    public static Stopwatch timer = new Stopwatch();
    public static bool initialLogDone = false;
    public static List<string> loggeds = new List<string>();

    public static bool logging = false;
    /// <summary>
    /// The form the report is posted to; a run or test may point it at this machine.
    /// </summary>
    public static string formUrl = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/formResponse";
    /// <summary>
    /// The static constructor runs before the first access to any member, so capture begins at the
    /// first use of this class.
    /// </summary>
    static DeviceInfoAndLogTailSender()
    {
        initialLogDone = false;
        logging = false;
        timer = Stopwatch.StartNew();
        StartRecordLogging();
    }
    public static void StartRecordLogging()
    {
        // This guard keeps the handler from being subscribed twice, which would record every
        // message twice.
        if (logging == true)
        {
            return;
        }
        Application.logMessageReceivedThreaded += AddToLoggeds;
        logging = true;
    }
    private static void AddToLoggeds(string condition, string stackTrace, LogType type)
    {
        // The threaded event can come from several threads at once.
        lock (loggeds)
        {
            // A captured entry looks like "[1.234 Warning]message", followed by a newline and the
            // stack trace.
            loggeds.Add("["+timer.Elapsed.TotalSeconds.ToString("0.000")+ " "+type+"]"+condition+ "\n"+ stackTrace);
            // The check is for exactly ten entries, so this is the point where the handler
            // unsubscribes itself and capture stops.
            if (loggeds.Count == 10)
            {
                initialLogDone = true;
                logging = false;
                Application.logMessageReceivedThreaded -= AddToLoggeds;
            }
        }

    }


    public static void PostDeviceInfoAndLogTailToSheet(string extraData = "")
    {
      string url = formUrl;

        WWWForm form = new WWWForm();
        DeviceInfo currentInfo = DeviceInfo.GetFromCurrentDevice();
        string serializedJson =
            JsonConvert.SerializeObject(currentInfo, 
            Formatting.Indented, 
            new StringEnumConverter());

        // "EMPTY" is sent in place of a log when nothing was captured.
        string lasts = "EMPTY";
        if (loggeds.Count > 0)
        {
            int charCount = 0;
            int charCountLimit = 25000;//25.4k but we are doing annoying handwaving calculation below
            List<string> shouldBeLast = new List<string>();
            // Extra data goes first and counts against the budget, but it is never cut.
            if (extraData != string.Empty)
            {
                shouldBeLast.Add(extraData);
                charCount += extraData.Length;
            }

            //Lets reserve 10 strings top
            for (int i=0;i<Mathf.Min(10,loggeds.Count);i++)
            {
                shouldBeLast.Add(loggeds[i]);
                charCount += loggeds[i].Length;
            }

            shouldBeLast.Add("END OF START LOG INCLUDE usedCharCount:"+charCount);
            
            //Now the rest from the back as much as we can fit
            List<string> theRest = new List<string>();
           // The loop walks back from the newest entry down to index 10 and stops at the first
           // entry that would exceed the budget. For example, with 14 entries where entry 11 does
           // not fit, theRest becomes [13, 12, HITLIMIT]. Reversing it gives [HITLIMIT, 12, 13],
           // so the marker sits where older entries were dropped.
           for(int i = (loggeds.Count-1); i >= 10; i--)
            {
                if(charCount + loggeds[i].Length > charCountLimit)
                {
                    theRest.Add("HITLIMIT");
                    break;
                }
                else
                {
                    theRest.Add(loggeds[i]);
                    charCount += loggeds[i].Length;
                }
            }
            theRest.Reverse();
            shouldBeLast.AddRange(theRest);

            StringBuilder sb = new StringBuilder();

            foreach(string someString in shouldBeLast)
            {
                sb.AppendLine(someString);
            }

            lasts = sb.ToString();
        }

        string deviceModelAndName = SystemInfo.deviceModel+"\n"+ SystemInfo.deviceName;
        // There are three form fields: model plus name, the device JSON, and the log text.
        form.AddField("entry.442162068",deviceModelAndName);
        form.AddField("entry.461431095", serializedJson);
        form.AddField("entry.1659179197", lasts);
        byte[] formData = form.data;
        //https://forum.unity.com/threads/solved-simple-post-request-to-google-forms.373387/
        WWW w = new WWW(url, formData);
        // Waiting on the request runs as a coroutine, so this method returns before the post
        // completes.
        DrarenixPelvebexUtils.DebugRunCorout(WaitForWWW(w));
    }


    static IEnumerator WaitForWWW(WWW inWWW)
    {
        DrarenixImportantLog.Log("WaitForWWW:"+inWWW.url);
        yield return inWWW;
        DrarenixImportantLog.Log("WaitForWWW: DONE"+ inWWW.error+ " "+inWWW.text);
    }
}
