/*
 * Sends gameplay milestones as Unity Analytics custom events. A start event goes out when the
 * component starts. A level-completed event carries the level name, surviving NPC counts and the
 * restart counter, and a game-completed event carries the surviving story-NPC count. Every event
 * passes through SendEvent, which logs the payload, sends it and flushes at once. Completion
 * events are dropped while the static debug-menu flag is set, unless the static override flag is
 * also set.
 */
using TalvaTix;
using TalvaTix.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LannovanRandomUtils;
using UnityEngine;
using UnityEngine.Analytics;

public class MendelAnalytics : MonoBehaviour {
 /// <summary>
 /// Reported as levelRetriesBeforeSuccess; it changes only through the reset and increment methods
 /// below.
 /// </summary>
 public int levelRestartCount;

 public static MendelAnalytics instance = null;

 void Awake(){
  // The last instance to run Awake is the one the static field keeps.
  instance = this;
 }

 [InspectorButton]
 void ToggleAllOn(){
  ToggleAllTo(true);
 }
 
 [InspectorButton]
 void ToggleAllOff(){
  ToggleAllTo(false);
 }
 
 /// <summary>
 /// Turns event sending and device statistics on or off together; both inspector buttons above
 /// route through here.
 /// </summary>
 public void ToggleAllTo(bool toggleTo){
  Analytics.enabled = toggleTo; 
  Analytics.deviceStatsEnabled = toggleTo; 
 }
 
 [InspectorButton]
 public void SendTestEvent(){
  Debug.Log("UnityEngine.Analytics.Analytics.enabled:"+UnityEngine.Analytics.Analytics.enabled);
  Debug.Log("UnityEngine.Analytics.Analytics.deviceStatsEnabled:"+UnityEngine.Analytics.Analytics.deviceStatsEnabled);
  Debug.Log("UnityEngine.Analytics.Analytics.limitUserTracking:"+UnityEngine.Analytics.Analytics.limitUserTracking);
  Debug.Log("MendelAnalytics: trying to send manualTestEvent");
  SendEvent("manualTestEvent");
 }

 void Start(){
  Debug.Log("MendelAnalytics: trying to send start event");
  SendEvent("start");
 }
 
 int GetCountStoryNPCSAlive(){
  return MendelTools.DialogPlayer.ActorsAliveCount();
 }
 int GetCountNPCSAlive(){
  // Counts living actors whose character is an NPC, while story NPCs are counted separately
  // through the dialog player.
  var npcs = MendelTools.ActorTracker.Actors.Where(x=>x.Character.IsNPC() && x.IsAlive).ToList();
  return npcs.Count;
 }
 
 public void ResetRestartCOunt(){
  levelRestartCount = 0;
 }
 public void IncrementRestartCount(){
  levelRestartCount = levelRestartCount+1;  
 }

 public void RecordGameComplete(){  
  Debug.Log("MendelAnalytics RecordGameComplete");
  if(CheckHasCheated()) return;
  
  var d = new Dictionary<string, object>();
  d.Add("npcsLeftAlive", -100); //not used
  d.Add("storyNpcsLeftAlive", GetCountStoryNPCSAlive());
  
  string id = "gameCompleted";
  SendEvent(id, d);
 }

 public void RecordLeveCompleted(string levelName){  
  Debug.Log("MendelAnalytics RecordLeveCompleted");
  if(CheckHasCheated()) return;
 
  var d = new Dictionary<string, object>();
  d.Add("completedLevelName", levelName);
  d.Add("npcsLeftAlive", GetCountNPCSAlive());
  d.Add("storyNpcsLeftAlive", GetCountStoryNPCSAlive());
  d.Add("levelRetriesBeforeSuccess", levelRestartCount);
  
  string id = "levelCompleted";
  
  SendEvent(id, d);
 }
 
 /// <summary>
 /// The payload may be null, as for the start and test events, and the logging loop skips it then.
 /// Flushing after every send pushes the event out without waiting for a batch. A failure of either
 /// step is only logged.
 /// </summary>
 void SendEvent(string eventID, Dictionary<string, object> extraDict = null){
  var debugMessageBuilder = new StringBuilder("MendelAnalytics SENDING EVENT TO UNITY ANALYTICS:"+eventID+"\n");
  if(extraDict!=null) foreach(var x in extraDict)
   debugMessageBuilder.AppendLine(x.Key+":"+x.Value);
  Debug.Log(debugMessageBuilder.ToString());
  
  AnalyticsResult sendAnalyticsEventResult = UnityEngine.Analytics.Analytics.CustomEvent(eventID, extraDict);
  if(sendAnalyticsEventResult != AnalyticsResult.Ok)
   Debug.LogWarning("MendelAnalytics FAILED SENDING EVENT:"+sendAnalyticsEventResult);

  AnalyticsResult flushRes = UnityEngine.Analytics.Analytics.FlushEvents();
  if(flushRes != AnalyticsResult.Ok)
   Debug.LogWarning("MendelAnalytics FlushEvents FAILED: "+flushRes);
 }
 
 /// <summary>
 /// Returns true only when the debug level menu has been used and the override is off; both flags
 /// are static, so they hold across instances.
 /// </summary>
 bool CheckHasCheated(){
  if(MendelAnalytics.allowSendingEvenIfCheating) return false;
  return hasUsedDebugLevelMenu;
 }
 
 public static bool hasUsedDebugLevelMenu;
 public static bool allowSendingEvenIfCheating;
 
}
