/*
 * Runs one scripted alien-kills-NPC sequence on its own object, stepping iterators by hand from
 * FixedUpdate. StartInteraction queues Running, which picks a phase each step. While the victim is
 * in a kill zone, the victim is sent to a kill point and the alien trails its recent positions at
 * a capped speed. Otherwise the alien sprints at the victim until close enough to set
 * murderStarted, which queues FinalMurdering. A parallel monitor aborts on a sharply longer alien
 * path, nav trouble or a 45-second lifetime. End releases the victim on abort and always destroys
 * the object.
 */
using TalvaTix;
using TalvaTix.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class XenoKillsHumanInteraction : MonoBehaviour {
 public static XenoKillsHumanInteraction current;
 
 public ActorController attacker;
 public ActorController victim;
 
 /// <summary>
 /// Filled about every 0.1 seconds by VictimPositionHistoryRecording, plus one sample when Running
 /// starts, so it is never empty when TickOnKillZone reads it.
 /// </summary>
 List<Vector3> victimPosHistory = new List<Vector3>();
 
 public float lifeTimeTimer;
 
 public MatchTargetParams attackerMatchTargetParams;
 public MatchTargetParams victimMatchTargetParams;
 
 public bool debugDoAutStart;
 
 KillZone lastKillZone;
 [Header("DEBUG, READONLY")]
 public KillZone npcCurrKillZone;
 
 public Transform chosenKillZoneKillPoint;
 
 public bool murderStarted;
 
 [TextArea(20,10000)]
 public string allLogged;
 
 public float startAnimAtDist = 0.5f;
 IEnumerator finalMurdering;
 
 bool everBlocked;

 Vector3[] lastGoodChasingPath; //when xeno is chasing you, for deetcting blockage
 float lastGoodChasingPathLen = 10000;

 /// <summary>
 /// Iterators queued in toAddToIEs join only after a full pass, and finished ones leave after it,
 /// so runningIES is never changed while FixedUpdate enumerates it.
 /// </summary>
 List<IEnumerator> runningIES = new List<IEnumerator>();
 List<IEnumerator> toRemoveFromIES = new List<IEnumerator>();
 List<IEnumerator> toAddToIEs = new List<IEnumerator>();
 
 Vector3 smoothedPanicRunDir;
 
 
 public bool isInTryingToCatchPhase;
 public float tryingToKillLastDistToVictim; //xeno distance to victim


 // Use this for initialization
 void Start () {
  if(debugDoAutStart) StartInteraction();
 }
 void Update(){
  lifeTimeTimer += Time.deltaTime;
 }

 
 /// <summary>
 /// An iterator that throws is logged and stays in the list to be stepped again; only one whose
 /// MoveNext returns false is removed.
 /// </summary>
 void FixedUpdate(){
  if(toRemoveFromIES.Count > 0) toRemoveFromIES.Clear();
  
  foreach(IEnumerator ie in runningIES){
   try{
    if(!ie.MoveNext())
     toRemoveFromIES.Add(ie);
   }
   catch(System.Exception ex){
    Debug.LogError(name+"hit exception with "+ie+":"+ex);
   }
  }
  
  foreach(IEnumerator ie in toRemoveFromIES)
   runningIES.Remove(ie);
  
  foreach(IEnumerator ie in toAddToIEs)
   runningIES.Add(ie);
  toAddToIEs.Clear();
 }

 /// <summary>
 /// Running is queued first, so within each physics step it runs before the history recorder and
 /// the path monitor.
 /// </summary>
 [ContextMenu("StartInteraction")]
 public void StartInteraction(){
  current = this;
  runningIES.Add(Running());
  runningIES.Add(VictimPositionHistoryRecording());
  runningIES.Add(XenoPathMonitoring());
 }
 
 IEnumerator VictimPositionHistoryRecording(){
  float timer = -1;
  
  while(true){
   timer -= Time.deltaTime;
   if(timer < 0){
    // Adding 0.1 instead of resetting keeps the average interval at 0.1 seconds when steps
    // overshoot; the start value of -1 makes the first step record at once.
    timer += 0.1f;
    victimPosHistory.Add(victim.transform.position); 
   }
   
   yield return null;
  }
 }

 IEnumerator XenoPathMonitoring(){
  yield return null;
  
  while(true){
   // Once FinalMurdering exists, every abort check below is skipped, so they apply only before the
   // kill animation.
   if(finalMurdering!=null){ yield return null; continue; }
   if(attacker.NavMeshAgent.hasPath){
    Vector3[] path = attacker.NavMeshAgent.path.corners;
    if(path.Length > 1){
     float pathLen = DrarenixMendelUtils.CalculatePathLen(path);
     
     //if was a starkly different path
     if(lastGoodChasingPath!=null){
      //if end points are shared then it's the same chase
      bool isLikelyTheSamePath = Vector3.Distance(path[path.Length-1], lastGoodChasingPath[lastGoodChasingPath.Length-1]) < 3f;
      
      // Only growth counts. With end points within 3 metres and a path more than 5 metres longer,
      // for example 12 growing to 18, the chase counts as blocked and is aborted; any other path
      // just becomes the new baseline.
      float diff = pathLen - lastGoodChasingPathLen;
      if(diff > 5){
       Log("Xeno path got "+diff+" longer", null, true);
      } 
      
      if(isLikelyTheSamePath && diff > 5){
       DetectedXenoPathGotBlocked("prev path length:"+System.Math.Round(lastGoodChasingPathLen,2)+" new path length:" + System.Math.Round(pathLen,2));
      }
     }
     
     lastGoodChasingPath = path;
     lastGoodChasingPathLen = pathLen;
    }
   }
   
   if(attacker.hasHadNavDifficultiesForTimer > 4){
    Log("XENO NAV DIFFICULTIES - ABORTING", null, true);
    DrarenixImportantLog.Log("ABORTING XENO CHASE BECAUSE OF XENO'S NAV DIFFICULTIES", 10);
    End(true);
   }
   
   // lifeTimeTimer counts from Update since the object became active, not from StartInteraction.
   if(lifeTimeTimer > 45){
    Log("TAKEN TOO LONG - ABORTING", null, true);
    End(true);
   }
   
   
   yield return null;
  }
 }

 void DetectedXenoPathGotBlocked(string extraMessage){
  string msg = "Detected that xeno path got possibly blocked - did this happen or is this false positive?"+extraMessage;
  bool isImportant = false;
  if((!MendelTools.GlobalGameSettings.disableAllDebugs) && isImportant){
   DrarenixImportantLog.Log(msg, 15);
   if(!everBlocked && false){
    everBlocked = true;
   }
  }
  else{
   Log(msg, null, true);
  }
  
  End(true);
 }

 IEnumerator Running(){
  // The victim's dying flag is what makes the auto starter skip this target while the interaction
  // lasts.
  attacker.currentKillinInteractionKillingIn = this;
  victim.currentkillingInteractionDyingIn = this;
  
  victim.deadOrDyingFromXenoAttackInteraction = true;
  name = "[XenoKillsHumanInteraction "+victim.name+" "+Random.Range(1000,9999)+"]";
  victimPosHistory.Add(victim.transform.position);
  
  Log("START", null, true);
  
  while(true){
   npcCurrKillZone = (victim.AIController as NPC).myKillZone;
   // A new kill zone clears the chosen point, so TickOnKillZone picks one from the new zone.
   if(npcCurrKillZone!=lastKillZone){
    Log("kill zone changed from "+lastKillZone+" to "+npcCurrKillZone, npcCurrKillZone, true);
    lastKillZone = npcCurrKillZone;
    chosenKillZoneKillPoint = null;
   }
   
   // FinalMurdering is created once and queued through toAddToIEs; after that, this loop only
   // keeps tracking kill-zone changes.
   if(murderStarted){
    if(finalMurdering == null){
     finalMurdering = FinalMurdering();
     toAddToIEs.Add(finalMurdering);
     
     isInTryingToCatchPhase = false;
    }
    //then it'll run FinalMurdering
   }
   
   
   //if is on killzone, then do two-phase
   else if(npcCurrKillZone!=null){
    TickOnKillZone();
    
    isInTryingToCatchPhase = false;
   }
   else{
    TickCanMurderNowPlease();
    
    isInTryingToCatchPhase = true;
   }
   
   //wait for fixedUpdate to not fuck up this entire shabang
   yield return null;
  }
 }
 
 void TickOnKillZone(){
  victim.overridePanicRunToDir = Vector3.zero;
  
  bool victimHasDestination = victim.HasReachedTarget || victim.NavMeshAgent.hasPath;
  if(chosenKillZoneKillPoint==null || !victimHasDestination){
   Vector3 dirTowardsAlienNorm = (attacker.transform.position-victim.transform.position).normalized;
   Debug.DrawRay(victim.transform.position, dirTowardsAlienNorm, Color.yellow);
   // Reachable points are ordered by whether they lie toward the alien, false first, then by
   // distance. The nearest point away from the alien wins, and points toward it come only after
   // all the others. First needs at least one reachable point.
   var preferred = npcCurrKillZone.killPositions.Where(y=>DrarenixMendelUtils.CanNavigateTo(victim.NavMeshAgent, y.transform.position)).OrderBy(x=>Vector3.Dot(dirTowardsAlienNorm, (x.transform.position-victim.transform.position).normalized) > 0).ThenBy(k=>Vector3.Distance(victim.transform.position, k.transform.position));
   

   chosenKillZoneKillPoint = preferred.First().transform;

   Debug.DrawRay(chosenKillZoneKillPoint.transform.position, Vector3.up, Color.blue, 5);
   Log("Chose killZone point: going to:"+chosenKillZoneKillPoint, chosenKillZoneKillPoint, true);
  }
  
  victim.SetNavigationTarget(chosenKillZoneKillPoint.transform.position);
  victim.SetNavigationSpeed(3);
  victim.Mounter.targetMountable = null;
  
  //attacker trajectory based
  int indexBack = victimPosHistory.Count-5;
  indexBack = Mathf.Clamp(indexBack, 0, victimPosHistory.Count-1);
  
  var victimNav5SecsAgo = victimPosHistory[indexBack];
  
  attacker.SetNavigationTarget(victimNav5SecsAgo);

  float alienSpeed = 3.2f;
  //slow down if too close
  float distAlienVictim = Vector3.Distance(attacker.transform.position, victim.transform.position);
  // The alien slows between 3 and 1 metres from the victim: at 3 metres or more it moves at 3.2,
  // at 2 metres the factor of 0.5 gives 1.6, and at 1 metre or less it stops.
  float factor = Mathf.InverseLerp(3, 1, distAlienVictim);
  alienSpeed *= (1-factor);
  
  float distVictimToKill = Vector3.Distance(victim.transform.position, chosenKillZoneKillPoint.transform.position);

  attacker.SetNavigationSpeed(alienSpeed);
  
  Log("Alien following victim before kill (waiting to get out of killzone, alien closeness to victim:"+factor+" victim dist to kill point:"+distVictimToKill, null, false);
 }
 
 /// <summary>
 /// Abort frees the victim for a later interaction and makes the alien drop its chase; a normal end
 /// leaves the victim marked as dying.
 /// </summary>
 void End(bool abortedInMiddle = false){
  Log("END "+(abortedInMiddle?" (ABORTED)":"(continued till end)"), null, true);
  
  victim.overridePanicRunToDir = Vector3.zero;
  
  if(abortedInMiddle){
   victim.deadOrDyingFromXenoAttackInteraction = false;
   victim.currentkillingInteractionDyingIn = null;
  }
  
  if(abortedInMiddle){
   //ye olde workarounde, this has been going on too long, reset alien to no chase position
   attacker.Alien.ForgetChase(name+" got aborted");
  }
  
  // Destroying the object stops FixedUpdate, and with it every hand-run iterator, along with the
  // KeepingHumaStill coroutine.
  Destroy(gameObject);
 }

 void TickCanMurderNowPlease(){
  

  attacker.SetNavigationTarget(victim.transform.position);
  attacker.SetNavigationSpeed(10);
  
  Vector3 alienToVicNormDir = (victim.transform.position - attacker.transform.position).normalized;
  // Rotating by up to 45 degrees either way with the sine of time makes the victim's flight swing
  // instead of running straight away from the alien.
  alienToVicNormDir = Quaternion.Euler(0,45*Mathf.Sin(Time.time),0) * alienToVicNormDir;
  
  // The panic direction turns at most 10 degrees per second toward that swinging target, which
  // smooths the swing.
  smoothedPanicRunDir = Vector3.RotateTowards(smoothedPanicRunDir, alienToVicNormDir, 10 * Mathf.Deg2Rad * Time.deltaTime, 1000);
  victim.overridePanicRunToDir = smoothedPanicRunDir;
  
  // A kill made outside this sequence ends it without the aborted flag.
  if(Alien.current.HasKilled){
   Log("accidental kill before animations - ABORT!", null, true);
   End();
  }
  
  float xenoDistHumanNow = Vector3.Distance(attacker.transform.position, victim.transform.position);
  tryingToKillLastDistToVictim = xenoDistHumanNow;
  Log("xeno trying to reach human to kill - dist:"+xenoDistHumanNow, null, false);
  
  // Crossing startAnimAtDist only sets the flag; Running queues FinalMurdering on its next step.
  if(xenoDistHumanNow < startAnimAtDist){
   murderStarted = true;
  }
 }
 
 IEnumerator FinalMurdering(){  
  Log("xeno reached human - kill happens right now", null, true);
  
  // This one is a Unity coroutine, not a hand-run iterator; it pins the victim in place after
  // every frame until the object is destroyed.
  StartCoroutine(KeepingHumaStill());
  victim.SetInvisibleForXenoKill();
  
  attacker.transform.LookAt(new Vector3(victim.transform.position.x, attacker.transform.position.y, victim.transform.position.z));
  
  // The stop targets lie ahead of the alien once it faces the victim: with startAnimAtDist at 0.5,
  // the alien's target is 1.5 metres ahead and the victim's is 2.5 metres ahead.
  Vector3 alienStopAtPos = attacker.transform.position + attacker.transform.forward * (startAnimAtDist+1);
  Vector3 victimStopAtPos = alienStopAtPos + attacker.transform.forward * 1;
  Quaternion alientStopAtRot = attacker.transform.rotation;
  
  attacker.ActorAnimation_root.Animator.CrossFade("Charge_RMS_to_Idle_R03_hierarchyMod", 0.05f);
  victim.transform.LookAt(new Vector3(attacker.transform.position.x, victim.transform.position.y, attacker.transform.position.z));
  // After facing the alien, the 180-degree turn leaves the victim facing away from it for the
  // fall.
  victim.transform.Rotate(0,180,0);
  victim.ActorAnimation_root.Animator.CrossFade("fallWhileRunning", 0.15f);
  yield return null;
  
  while(attacker.ActorAnimation_root.Animator.IsInTransition(0)){
   yield return null;
  }
  while(victim.ActorAnimation_root.Animator.IsInTransition(0)){
   yield return null;
  }
  yield return null;
  
  // The temporary anchors remove themselves after 10 seconds, well past the 2-second wait before
  // End.
  Transform attacTrans = new GameObject("tempattacktrans").transform;
  attacTrans.transform.position = alienStopAtPos;
  attacTrans.transform.rotation = alientStopAtRot;
  attackerMatchTargetParams.targetAnchor = attacTrans;
  Destroy(attacTrans.gameObject, 10);
  attacTrans.gameObject.AddComponent<Waypoint>();
  
  Transform victimTrans = new GameObject("tempvictimtrans").transform;
  victimTrans.transform.position = victimStopAtPos;
  victimTrans.transform.rotation = alientStopAtRot;
  victimMatchTargetParams.targetAnchor = victimTrans;
  Destroy(victimTrans.gameObject, 10);
  victimTrans.gameObject.AddComponent<Waypoint>();
  
  // SettingDead runs alongside this iterator and kills the victim half a second in, while this one
  // waits 2 seconds and then ends normally.
  toAddToIEs.Add(SettingDead());
  
  Log("start end wait", null, true);
  
  
  
  float timm = Time.time;
  while(Time.time - timm < 2){
   yield return null;
  }
  
  End();
 }
 IEnumerator KeepingHumaStill(){
  var pos = victim.transform.position;
  while (true) {
   yield return new WaitForEndOfFrame ();
   victim.transform.position = pos;
  }
 }

 IEnumerator SettingDead(){
  float timm = Time.time;
  while(Time.time - timm < 0.5f){
   yield return null;
  }
  victim.Die();
  Alien.current.HasKilled = true;
  Alien.current.ForgetChase("NPC is dead");
 }

 /// <summary>
 /// Does nothing unless heavy logging is on; allLogged collects the text only in the editor.
 /// </summary>
 void Log(string inStr, UnityEngine.Object context = null, bool addToSelfLog = true){
  if(!MendelDebug.DoHeavyLogging) return;
  
  if(context == null) context = this;
  Debug.Log(LogText.AI(name+inStr), context);
  if(Application.isEditor && addToSelfLog)
   allLogged += inStr+"\n";
 }

}
