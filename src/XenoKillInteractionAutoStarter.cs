/*
 * Each physics step decides whether the alien should begin a kill interaction on its current
 * observation target, and spawns one from a resource template at this object's pose. That happens
 * only when every check passes and the target is closer than startAttackInteractionFromDist. While
 * an interaction exists, and for one second after it is gone, no new one starts. The target is
 * rejected when missing, dead, already dying in another interaction or past the navigating phase
 * of a mount. It is also rejected when the alien's path reaches nav area 5 within one metre, or
 * when the wrapped nav raycast to it returns true.
 */
using TalvaTix;
using TalvaTix.Utilities;
using UnityEngine;
using UnityEngine.AI;

public class XenoKillInteractionAutoStarter : MonoBehaviour {
 public Alien allen;
 public float startAttackInteractionFromDist = 8f;
 public XenoKillsHumanInteraction currentInteraction;
 float timeLastHadKillInteraction;
 
 void FixedUpdate(){
  
  // A destroyed interaction compares equal to null in Unity, so this timestamp stops advancing
  // once the interaction ends, and the one-second wait counts from there.
  if(currentInteraction!=null) timeLastHadKillInteraction = Time.time;
  if(Time.time - timeLastHadKillInteraction < 1f) return;

  if(currentInteraction!=null || Alien.current==null) return;
  
  if(Alien.current.GetChaseState()==Alien.ChaseState.HasKilledAndIsChilling || Alien.current.hibernating) return;
  
  ActorController targetActor = allen._npcObservationTarget;
  bool shouldGo = true;
  NavMeshHit tmpNavMeshHit;
  //don't go if no npc
  if(targetActor == null){ shouldGo = false; }
  
  //don't go if !isalive
  else if(!targetActor.IsAlive) shouldGo = false;
  
  //don't go if it is in "die for xeno animation" (somebody else is xenokilling this npc)
  else if(targetActor.deadOrDyingFromXenoAttackInteraction){ shouldGo = false; }
  
  else if(
   targetActor.Mounter!=null &&
   targetActor.Mounter.currentMountingPhase != ActorMountingPhase.NavigatingTo &&
   targetActor.Mounter.currentMountingPhase != ActorMountingPhase.None
  ){ shouldGo = false; }
  
  //dont' go if aliens nav path hits mandatory (nav area 5)
  else if(Alien.current.Actor.NavMeshAgent.hasPath){
   allen.Actor.NavMeshAgent.SamplePathPosition(NavMesh.AllAreas, 1f, out tmpNavMeshHit);
   bool cont = DrarenixMendelUtils.LayerMaskHasLayer(tmpNavMeshHit.mask, 5);
   if(cont) shouldGo = false;
  }
  
  //don't go if nav ray cast hits obstacle
  if(targetActor!=null && DrarenixMendelUtils.WrappedNavMeshRayCast(allen.Actor.NavMeshAgent.nextPosition, targetActor.transform.position, out tmpNavMeshHit, allen.Actor.NavMeshAgent.areaMask, true)) shouldGo = false;
  
  if(shouldGo){
   float dist = Vector3.Distance(transform.position, allen._npcObservationTarget.transform.position);
   if(dist < startAttackInteractionFromDist){
    StartInteraction(allen._npcObservationTarget);
   }
  }
 }

 void StartInteraction(ActorController inVictim){
  currentInteraction = Instantiate(Resources.Load<XenoKillsHumanInteraction>("XenoKillsHumanInteraction_template"));
  currentInteraction.gameObject.SetActive(true);
  currentInteraction.transform.position = transform.position;
  currentInteraction.transform.rotation = transform.rotation;
  currentInteraction.attacker = allen.Actor;
  currentInteraction.victim = inVictim;
  currentInteraction.StartInteraction();
 }

}
