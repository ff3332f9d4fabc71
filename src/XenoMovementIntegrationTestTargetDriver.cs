/*
 * A test rig that drags a target along a polyline of waypoints and has the alien chase it. Update
 * places the target at xenoTargNormalizedPosOnTrack, points the alien at it and slows the alien
 * near the distance marker. TestRunning places the alien, then advances the target only while the
 * alien is within tooFarTresh of it. GetNormPosOnTrack also recomputes trackLen, which turns
 * metres into track fractions.
 */
using TalvaTix;
using System.Collections;
using System.Collections.Generic;
using LannovanRandomUtils;
using UnityEngine;

public class XenoMovementIntegrationTestTargetDriver : MonoBehaviour {
 
 public float xenoSpeedToSet;
 
 public float hareSpeedMetersPerSecond;
 
 public Transform xenoTarg;
 public float xenoTargNormalizedPosOnTrack;
 public Transform xenoTargWayPointsRoot;
 
 public float tooFarTresh;
 public float trackLen;
 float hareXenoDist;
 
 public Transform hareXenoDistMeterer;
 
 public Transform forceStartFrom;
 
 public bool enableXenoRacingBrains = true;
 
 [InspectorButton]
 public void StartTest(){
  StartCoroutine(TestRunning());
 }
 
 void Update(){
  Alien.current.Actor.ActorAnimation_root.enableXenoRacingBrains = enableXenoRacingBrains;
  xenoTarg.position = GetNormPosOnTrack(xenoTargNormalizedPosOnTrack);
  Alien.current.Actor.SetNavigationTarget(xenoTarg.position);
  
  
  float xenoBaseSpeed = xenoSpeedToSet;
  
  float distAlienVictim = Vector3.Distance(Alien.current.transform.position, hareXenoDistMeterer.position);
  // This is the same slowdown as in the kill interaction: full speed at 3 metres or more, half at
  // 2 metres, and zero at 1 metre or less.
  float slowDamp = Mathf.InverseLerp(3, 1, distAlienVictim);
  xenoBaseSpeed *= (1-slowDamp);
  
  Alien.current.Actor.SetNavigationSpeed(xenoBaseSpeed);
  hareXenoDistMeterer.localScale = new Vector3(1, hareXenoDist, 1);
 }
 
 IEnumerator TestRunning(){
  Alien.current.Actor.transform.position = xenoTargWayPointsRoot.GetChild(0).position;
  
  if(forceStartFrom!=null){
   Alien.current.Actor.transform.position = forceStartFrom.position;
   
   //pos on track sim
   float myPosOnTrackOptNormalized = 0;
   while(true){
    // Scans in 0.001 steps; a point within 1 metre of forceStartFrom sets the target 0.02 further
    // on and jumps the scan there, so the last match along the track wins.
    myPosOnTrackOptNormalized += 0.001f;
    
    Vector3 pos3 = GetNormPosOnTrack(myPosOnTrackOptNormalized);
    
    if(Vector3.Distance(pos3, forceStartFrom.position) < 1){
     myPosOnTrackOptNormalized += 0.02f;
     xenoTargNormalizedPosOnTrack = myPosOnTrackOptNormalized;
    }
    
    if(myPosOnTrackOptNormalized > 1)
     break;
   }
   
   
  }

  Alien.current.Actor.gameObject.SetActive(false);
  Alien.current.Actor.gameObject.SetActive(true);
  Alien.current.gameObject.SetActive(false);
  
  // Converts metres per second into track fraction per second, for example 2 m/s on a 40 m track
  // gives 0.05; trackLen is current because Update calls GetNormPosOnTrack every frame.
  float normalizedSpeedToAdvanceWith = hareSpeedMetersPerSecond / trackLen;
  
  
  while(true){
   hareXenoDist = Vector3.Distance(Alien.current.transform.position, xenoTarg.position);
   bool doAdvance = hareXenoDist < tooFarTresh;
   
   if(doAdvance)
    xenoTargNormalizedPosOnTrack += normalizedSpeedToAdvanceWith*Time.deltaTime;
   
   yield return null;
  }
  
 }
 
 Vector3 GetNormPosOnTrack(float inNormPos){
  // Clamping below 1 keeps the lookup inside the last segment, because a fraction of exactly 1
  // would match no segment.
  inNormPos = Mathf.Clamp(inNormPos, 0,0.999f);
  
  trackLen = 0;
  for(int i=0; i<xenoTargWayPointsRoot.childCount-1; i++){
   Transform a = xenoTargWayPointsRoot.GetChild(i);
   Transform b = xenoTargWayPointsRoot.GetChild(i+1);
   trackLen += Vector3.Distance(a.position, b.position);
  }
  
  // With waypoints at x 0, 10 and 30, the length is 30, and 0.5 means 15 metres. That lands 5
  // metres into the 20-metre second segment, giving x 15. With fewer than two waypoints there is
  // no segment, and zero is returned.
  float toFind = inNormPos * trackLen;
  float currTotalLen = 0;
  for(int i=0; i<xenoTargWayPointsRoot.childCount-1; i++){
   Transform a = xenoTargWayPointsRoot.GetChild(i);
   Transform b = xenoTargWayPointsRoot.GetChild(i+1);

   float lastTot = currTotalLen;
   currTotalLen += Vector3.Distance(a.position, b.position);
   
   if(currTotalLen > toFind){
    float intoSegment = (toFind - lastTot);
    float segmentLen = (currTotalLen - lastTot);
    
    return Vector3.Lerp(a.position, b.position, intoSegment / segmentLen);
   }
  }
  
  return Vector3.zero;
 }
 
}
