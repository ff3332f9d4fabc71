/*
 * Drives the alien's kill interaction in LEVEL_1: an alien warped behind a crew member and made to
 * observe it should start a XenoKillsHumanInteraction that chases and kills. It should escort a
 * victim out of a kill zone, hand the victim back when aborted, and refuse targets or alien states
 * that rule a kill out. Level boots a fresh folder, Crew finds crew by name, Hunt does the AI's
 * part of placing the alien and setting its target, and Kill reads the starter's current
 * interaction. Unity object truthiness is used, so a destroyed interaction tests false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TalvaTix;
using UnityEngine;
using Xunit;

public class XenoKillTests
{
    /// <summary>LEVEL_1 started and initialized; the alien's starter is past its first second.</summary>
    internal static Alien Level(string dir = null)
    {
        Scenes.Boot(dir ?? Path.Combine(Path.GetTempPath(), "t6-" + Guid.NewGuid()));
        Scenes.Start("LEVEL_1");
        EngineHost.RunSeconds(1.5f);
        return Alien.current;
    }

    internal static ActorController Crew(int i) => MendelTools.ActorTracker.Actors.Find(a => a.name == "Crew" + i);

    private static XenoKillsHumanInteraction Kill => Alien.current.Actor.GetComponent<XenoKillInteractionAutoStarter>().currentInteraction;

    /// <summary>The alien put dist units behind the victim, observing it (as the AI outside this code does).</summary>
    private static ActorController Hunt(ActorController victim, float dist = 6)
    {
        Alien.current.Actor.NavMeshAgent.Warp(victim.transform.position + new Vector3(0, 0, -dist));
        Alien.current._npcObservationTarget = victim;
        return victim;
    }

    [Fact]
    public void AlienObservingNearbyNpcChasesAndKillsIt()
    {
        Alien alien = Level();
        var logs = new List<string>();
        Application.LogCallback log = (m, s, t) => logs.Add(m);
        Application.logMessageReceived += log;
        // Heavy logging makes the interaction log its START and END lines; the finally block
        // restores it and the frame time because both are static and shared with later tests.
        MendelDebug.DoHeavyLogging = true;
        try
        {
            ActorController v = Hunt(Crew(2));
            EngineHost.RunSeconds(0.1f);
            XenoKillsHumanInteraction kill = Kill;
            Assert.True(kill && v.deadOrDyingFromXenoAttackInteraction);
            // Once the kill starts the alien runs at speed 10 and the victim gets a panic run
            // direction.
            Assert.Equal(10, alien.Actor.NavMeshAgent.speed);
            Assert.NotEqual(Vector3.zero, v.overridePanicRunToDir);
            // A fixed 0.02 s frame makes the frame count of the anchor timing below exact.
            EngineHost.FrameTime = 0.02f;
            while (!kill.murderStarted)
            {
                EngineHost.RunFrame();
            }
            // A fixed tick a frame: queued, then one step a tick, so the kill's anchors come on the fourth.
            EngineHost.RunSeconds(0.06f);
            // At 0.02 s a frame, 0.06 s is three frames, so the anchor is still null until the
            // next frame.
            Assert.Null(kill.attackerMatchTargetParams.targetAnchor);
            EngineHost.RunFrame();
            Assert.NotNull(kill.attackerMatchTargetParams.targetAnchor);
            EngineHost.RunSeconds(0.3f);
            // At 0.3 s after the anchor the victim is alive with its mesh hidden; 0.4 s later it
            // is dead and the alien is chilling with no observation target.
            Assert.True(v.IsAlive);
            Assert.False(v.GetComponentInChildren<MeshRenderer>().enabled);
            EngineHost.RunSeconds(0.4f);
            Assert.False(v.IsAlive);
            Assert.Equal(Alien.ChaseState.HasKilledAndIsChilling, alien.GetChaseState());
            Assert.Null(alien._npcObservationTarget);
            EngineHost.RunSeconds(1.5f);
            // After a further 1.5 s the interaction object has been destroyed.
            Assert.False(kill);
            Assert.Contains(logs, l => l.Contains("START"));
            Assert.Contains(logs, l => l.Contains("END (continued till end)"));
        }
        finally
        {
            Application.logMessageReceived -= log;
            MendelDebug.DoHeavyLogging = false;
            EngineHost.FrameTime = 1f / 60f;
        }
    }

    [Fact]
    public void NpcInKillZoneIsEscortedToPointAwayFromAlienAndKilledOnceOut()
    {
        Alien alien = Level();
        ActorController v = Crew(2);
        // Crew2 is moved to (0,0,5) and given the scene's kill zone, so the kill goes through that
        // zone's kill points.
        v.NavMeshAgent.Warp(new Vector3(0, 0, 5));
        var npc = (NPC)v.AIController;
        npc.myKillZone = UnityEngine.Object.FindObjectOfType<KillZone>();
        Hunt(v);
        EngineHost.RunSeconds(0.2f);
        // KillPoint2 (10,0,4) is nearest but lies towards the alien; KillPoint3 (10,0,8) does not.
        Assert.Equal("KillPoint3", Kill.chosenKillZoneKillPoint.name);
        // The escorted victim walks at speed 3; after 6 seconds it has reached the kill point,
        // with the alien 1 to 2 units away and kept below speed 3.2.
        Assert.Equal(3, v.NavMeshAgent.speed);
        EngineHost.RunSeconds(6);
        Assert.True(v.IsAlive && v.HasReachedTarget);
        Assert.InRange(Vector3.Distance(alien.Actor.transform.position, v.transform.position), 1, 2);
        Assert.True(alien.Actor.NavMeshAgent.speed < 3.2f);
        // Clearing the kill zone lets the kill finish within 3 seconds.
        npc.myKillZone = null;
        EngineHost.RunSeconds(3);
        Assert.False(v.IsAlive);
    }

    [Fact]
    public void AbortsHandTheVictimBackAndMakeTheAlienForgetTheChase()
    {
        Alien alien = Level();
        // Three aborts: the alien stops, the alien is moved 6 more units away, or the lifetime
        // timer is set to 45.1; each must end the interaction within 5.5 s and undo all the
        // victim's kill state.
        foreach (Action<XenoKillsHumanInteraction> abort in new Action<XenoKillsHumanInteraction>[]
        {
            k => alien.Actor.NavMeshAgent.isStopped = true,
            k => alien.Actor.NavMeshAgent.Warp(alien.Actor.transform.position + new Vector3(0, 0, -6)),
            k => k.lifeTimeTimer = 45.1f,
        })
        {
            ActorController v = Hunt(Crew(2));
            EngineHost.RunSeconds(0.2f);
            XenoKillsHumanInteraction kill = Kill;
            Assert.True(kill);
            abort(kill);
            EngineHost.RunSeconds(5.5f);
            Assert.False(kill);
            Assert.True(v.IsAlive && !v.deadOrDyingFromXenoAttackInteraction && v.currentkillingInteractionDyingIn == null);
            Assert.Equal(Vector3.zero, v.overridePanicRunToDir);
            Assert.Null(alien._npcObservationTarget);
            // The stopped agent is restarted so the next abort begins from a moving alien.
            alien.Actor.NavMeshAgent.isStopped = false;
        }
    }

    [Fact]
    public void StarterRefusesFarDeadDyingMountingTargetsChillingHibernatingAlienAndWhileBusy()
    {
        Alien alien = Level();
        ActorController v = Crew(2), crew3 = Crew(3);
        crew3.Die();
        // Each setter turns one refusal case on and then off: distance 9 instead of 6, a dead
        // target, a victim already dying, a mounting victim, a hibernating alien and an alien that
        // has already killed.
        foreach (Action<bool> set in new Action<bool>[]
        {
            on => Hunt(v, on ? 9 : 6),
            on => Hunt(on ? crew3 : v),
            on => v.deadOrDyingFromXenoAttackInteraction = on,
            on => v.Mounter.currentMountingPhase = on ? ActorMountingPhase.Mounting : ActorMountingPhase.None,
            on => alien.hibernating = on,
            on => alien.HasKilled = on,
        })
        {
            // A valid 6-unit hunt on Crew2 is set first, so only the one case switched on can
            // block the kill.
            Hunt(v);
            set(true);
            EngineHost.RunSeconds(0.2f);
            Assert.False(Kill);
            set(false);
        }
        Hunt(v);
        EngineHost.RunSeconds(0.1f);
        XenoKillsHumanInteraction first = Kill;
        Assert.True(first);
        // While one interaction runs, a new target right at the alien does not replace it and
        // Crew1 is left untouched.
        Hunt(Crew(1), 0);
        EngineHost.RunSeconds(0.1f);
        Assert.Same(first, Kill);
        Assert.False(Crew(1).deadOrDyingFromXenoAttackInteraction);
        // After the first interaction expires, no new one starts within 0.8 s but one does by 1.1
        // s, so the starter waits between those times before retrying.
        first.lifeTimeTimer = 46;
        EngineHost.RunSeconds(0.1f);
        Hunt(v);
        EngineHost.RunSeconds(0.7f);
        Assert.False(Kill);
        EngineHost.RunSeconds(0.3f);
        Assert.True(Kill);
    }
}
