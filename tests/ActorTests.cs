/*
 * Xunit tests that build a level with XenoKillTests.Level, act on its actors and components,
 * advance simulated time with EngineHost.RunSeconds or RunFrame, and then assert on positions,
 * timers, recorded events, GUI labels and validator issues. The tests share static state such as
 * ValidatorIssue.Issues, Scenes.Settings and the detailed AI debug toggle, so a test clears or
 * sets that state before it counts on it. The nested Events class serves as both an actor-event
 * observer and an IAction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Apex.AI;
using TalvaTix;
using TalvaTix.SaveData;
using TalvaTix.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ActorTests
{
    /// <summary>
    /// Implements both interfaces so one instance can be attached to the tracker and also passed to
    /// DebugExecutedAction.
    /// </summary>
    private class Events : TalvaTix.IObserver<ActorEventArgs>, IAction
    {
        /// <summary>
        /// Each entry is "Event ActorName", for example "ActorSelected Crew1". A null actor leaves
        /// only the event name followed by a trailing space.
        /// </summary>
        public readonly List<string> Got = new List<string>();

        public void HandleEvent(object sender, ActorEventArgs args) => Got.Add(args.Event + " " + args.Actor?.name);

        /// <summary>
        /// The fixed text "Hide" is what the debug GUI label check later matches with EndsWith.
        /// </summary>
        public override string ToString() => "Hide";
    }

    [Fact]
    public void TrackerSelectsTellsObjectiveAndDeathWhileActorsWalkAndNoticeNavTrouble()
    {
        XenoKillTests.Level();
        ActorTracker tracker = MendelTools.ActorTracker;
        var events = new Events();
        tracker.Attach(events);
        Assert.Equal(4, tracker.Actors.Count);
        ActorController c1 = XenoKillTests.Crew(1), c2 = XenoKillTests.Crew(2);
        // Selecting c2 while c1 is selected first deselects c1, which is the order the final event
        // list expects.
        tracker.SelectActor(c1);
        tracker.SelectActor(c2);
        c2.SetNavigationSpeed(4);
        LevelObjectiveMapElement marker = Object.FindObjectsOfType<LevelObjectiveMapElement>().First(m => m.AttachedObjective.name == "AreaObjective");
        // Tapping the marker twice still produces only one ObjectiveChanged entry in the expected
        // event list.
        marker.OnTapped(null);
        marker.OnTapped(null);
        Assert.Same(marker.AttachedObjective, c2.CurrentObjective);
        EngineHost.RunSeconds(1);
        // At speed 4 for 1 s, c2 has covered about 4 m from the point (0,0,6), so the distance
        // falls within 3.9 to 4.1.
        Assert.InRange(Vector3.Distance(c2.transform.position, new Vector3(0, 0, 6)), 3.9f, 4.1f);
        EngineHost.RunSeconds(2);
        Assert.True(c2.HasReachedTarget);
        tracker.SelectActor(null);
        c1.SetNavigationTarget(new Vector3(-4, 0, 20));
        c1.NavMeshAgent.isStopped = true;
        EngineHost.RunSeconds(1);
        // A stopped agent with a pending target counts about one second of "not moving" difficulty
        // per simulated second.
        Assert.InRange(c1.hasHadNavDifficultiesForTimer, 0.9f, 1.1f);
        Assert.Equal(NavDifficultyType.NotMoving, c1.lastNavDifficultyType);
        c1.NavMeshAgent.isStopped = false;
        // One 0.05 s step after the agent resumes is enough to reset the difficulty timer to
        // exactly 0.
        EngineHost.RunSeconds(0.05f);
        Assert.Equal(0, c1.hasHadNavDifficultiesForTimer);
        c1.Die();
        Assert.True(!c1.IsAlive && c1.NavMeshAgent.isStopped);
        Assert.Equal("Death", c1.ActorAnimation_root.Animator.CurrentState);
        Assert.Equal(new[] { "ActorSelected Crew1", "ActorDeselected Crew1", "ActorSelected Crew2", "ObjectiveChanged Crew2", "ActorDeselected Crew2", "ActorDied Crew1" }, events.Got);
    }

    [Fact]
    public void DriverStartsAlienOnTrackAndAdvancesHareOnlyWhileAlienIsClose()
    {
        Alien alien = XenoKillTests.Level();
        var driver = new GameObject("Driver").AddComponent<XenoMovementIntegrationTestTargetDriver>();
        driver.xenoTargWayPointsRoot = new GameObject("Track").transform;
        // The track runs (0,0,0) to (20,0,0) to (20,0,20), 40 m in all. The start point (10,0,0)
        // lies on its first leg.
        foreach (Vector3 p in new[] { Vector3.zero, new Vector3(20, 0, 0), new Vector3(20, 0, 20) })
        {
            Point(p).SetParent(driver.xenoTargWayPointsRoot);
        }
        driver.forceStartFrom = Point(new Vector3(10, 0, 0));
        driver.xenoTarg = driver.hareXenoDistMeterer = new GameObject("Hare").transform;
        driver.xenoSpeedToSet = 5;
        driver.hareSpeedMetersPerSecond = 2;
        driver.tooFarTresh = 3;
        driver.StartTest();
        ActorController body = alien.Actor;
        Assert.Equal(new Vector3(10, 0, 0), body.transform.position);
        Assert.InRange(driver.xenoTargNormalizedPosOnTrack, 0.27f, 0.3f);
        Assert.False(alien.gameObject.activeSelf);
        float start = driver.xenoTargNormalizedPosOnTrack;
        EngineHost.RunSeconds(2);
        // The hare moves at 2 m/s for 2 s, covering 4 m, which is 0.1 of the 40 m track. That is
        // why the range is 0.09 to 0.11.
        Assert.InRange(driver.xenoTargNormalizedPosOnTrack - start, 0.09f, 0.11f);
        Assert.True(body.ActorAnimation_root.enableXenoRacingBrains);
        // The alien trails the hare by 1 to 3 m and is slowed below xenoSpeedToSet (5).
        Assert.True(Vector3.Distance(body.transform.position, driver.xenoTarg.position) is > 1 and < 3 && body.NavMeshAgent.speed < 5);
        // Once the body stops, the gap grows past tooFarTresh (3). After 2 s the hare is held, so
        // its track position stays the same for the following second.
        body.NavMeshAgent.isStopped = true;
        EngineHost.RunSeconds(2);
        float held = driver.xenoTargNormalizedPosOnTrack;
        EngineHost.RunSeconds(1);
        Assert.Equal(held, driver.xenoTargNormalizedPosOnTrack);
        Assert.Equal(driver.xenoTarg.position, body.NavMeshAgent.destination);
    }

    /// <summary>
    /// The transform has no parent, so setting position writes the local position directly.
    /// SetParent then keeps that world position.
    /// </summary>
    private static Transform Point(Vector3 p)
    {
        Transform t = new GameObject("P").transform;
        t.position = p;
        return t;
    }

    [Fact]
    public void AIControllerMovesActorValidatesSpeedsAndKeepsDebugModeAcrossRuns()
    {
        // A fresh folder under the temp path, passed to both Level calls. The asserts after the
        // second call depend on it being the same folder.
        string dir = Path.Combine(Path.GetTempPath(), "t6-" + Guid.NewGuid());
        XenoKillTests.Level(dir);
        ActorController c1 = XenoKillTests.Crew(1);
        AIController ai = c1.AIController;
        ai.MoveTo(new Vector3(-4, 0, 0));
        c1.debugSuppressNavTargetUpdatingFromAI = true;
        // With debugSuppressNavTargetUpdatingFromAI set, this second MoveTo is ignored and the
        // destination stays (-4,0,0).
        ai.MoveTo(new Vector3(9, 0, 9));
        Assert.Equal(new Vector3(-4, 0, 0), c1.NavMeshAgent.destination);
        ai.ApplySavedData(new ActorData { detailedAIData = new DetailedAIData { speed = 5 } });
        Assert.Equal(5, c1.NavMeshAgent.speed);
        Assert.Equal(0, new GameObject("Npc").AddComponent<NPC>().Speed);
        ai.DrawnInstructions.Add(new NavigableNode());
        // Applying moves the one drawn instruction into Instructions and leaves DrawnInstructions
        // empty.
        ai.ApplyDrawnInstructions();
        Assert.True(ai.Instructions.Count == 1 && ai.DrawnInstructions.Count == 0);
        Scenes.Settings.NpcWaitAtStart = true;
        Assert.True(ai.WaitAtStart);
        ValidatorIssue.Issues.Clear();
        ai.AssertVariableDataIsValid();
        ai.MinSpeed = 2;
        // The first check adds no issue. Raising MinSpeed to 2 makes this second check report
        // exactly one issue.
        ai.AssertVariableDataIsValid();
        Assert.Single(ValidatorIssue.Issues);
        var action = new Events();
        ai.DebugExecutedAction(action, null);
        // While detailed debug mode is off, the executed action is not recorded.
        Assert.Null(ai.debugLatestExecutedAction.Key);
        Assert.True(AIController.ToggleDetailedAIDebugMode());
        ai.DebugExecutedAction(action, null);
        EngineHost.RunFrame();
        // One frame is enough for the debug GUI to log a label that starts with the actor name and
        // ends with the action's text.
        Assert.Contains(EngineHost.GuiLabels, l => l.StartsWith("Crew1") && l.EndsWith("Hide"));
        XenoKillTests.Level(dir);
        Assert.True(Object.FindObjectOfType<ActorDebugGUI>());
        // Toggling now returns false, showing that debug mode was still on after the second level
        // load.
        Assert.False(AIController.ToggleDetailedAIDebugMode());
    }

    [Fact]
    public void ResetPointsGiveNearestOrRandomWaypointWithFallbacksWhenNone()
    {
        XenoKillTests.Level();
        AlienResetPoints points = MendelTools.ActorTracker.AlienResetPoints;
        Assert.Equal(new Vector3(0, 0, -15), points.getClosestPoint(new Vector3(1, 0, -14)));
        Assert.Equal(new Vector3(-10, 0, -15), points.getClosestPoint(new Vector3(-5, 0, -15)));
        // A point far from every waypoint yields Vector3.zero rather than the nearest waypoint.
        Assert.Equal(Vector3.zero, points.getClosestPoint(new Vector3(9100, 0, -15)));
        // Fifty random picks cover exactly three distinct reset points.
        Assert.Equal(3, Enumerable.Range(0, 50).Select(i => points.GetRandomPoint()).Distinct().Count());
        var none = new GameObject("NoPoints").AddComponent<AlienResetPoints>();
        none.transform.position = new Vector3(3, 0, 3);
        Assert.Equal(Vector3.zero, none.getClosestPoint(Vector3.one));
        // With no waypoints, GetRandomPoint falls back to the component's own position.
        Assert.Equal(new Vector3(3, 0, 3), none.GetRandomPoint());
    }

    [Fact]
    public void TriggerPulsesStayingActorAndValidationsReportEachFault()
    {
        Alien alien = XenoKillTests.Level();
        var zone = new GameObject("Zone").AddComponent<KeepCodeRotationOnWhileInTrigger>();
        var rigidbody = zone.gameObject.AddComponent<Rigidbody>();
        var box = new GameObject("Box");
        box.transform.SetParent(zone.transform);
        var collider = box.AddComponent<Collider>();
        var renderer = box.AddComponent<MeshRenderer>();
        ValidatorIssue.Issues.Clear();
        zone.AssertVariableDataIsValid();
        string[] faults = { " is not trigger!", "'s rigidbody is not kinematic!", "'s meshrenderer is enabled!", "'s layers are wrong/inconsistent!" };
        // The four faults are reported in a fixed order: trigger, kinematic body, enabled
        // renderer, then layers.
        Assert.True(ValidatorIssue.Issues.Count == 4 && faults.Zip(ValidatorIssue.Issues, (f, i) => i.Message.EndsWith(f)).All(b => b));
        collider.isTrigger = rigidbody.isKinematic = true;
        renderer.enabled = false;
        zone.gameObject.layer = box.layer = LayerMask.NameToLayer("OnlyHitAlien");
        zone.AssertVariableDataIsValid();
        GameInstance.Current.AssertVariableDataIsValid();
        Assert.Equal(4, ValidatorIssue.Issues.Count);
        // OnTriggerStay is called directly through SendMessage, with the alien's collider as the
        // argument.
        zone.gameObject.SendMessage("OnTriggerStay", alien.Actor.GetComponentInChildren<Collider>());
        Assert.True(alien.Actor.ActorAnimation_root.KeepCodeRotation);
        EngineHost.RunSeconds(0.2f);
        // KeepCodeRotation is only a pulse: it is cleared within 0.2 s once no further stay
        // message arrives.
        Assert.False(alien.Actor.ActorAnimation_root.KeepCodeRotation);
        Scenes.Levels["LEVEL_2"].Scenes.Clear();
        GameInstance.Current.CurrentLevel = Scenes.Levels["LEVEL_2"];
        GameInstance.Current.AssertVariableDataIsValid();
        Scenes.Settings.LevelFlow = null;
        GlobalValidation.AssertVariableDataIsValid();
        // The shared suffix is stripped so the assertion compares only the message part that
        // differs.
        Assert.Equal(new[] { "Main campaign level 2 names no scene", "Current active scene is not included in CurrentLevel LEVEL_2", "GlobalGameSettings has no LevelFlow" },
            ValidatorIssue.Issues.Skip(4).Select(i => i.Message.Replace(" level info, please add", "")));
    }

    [Fact]
    public void ForgettingHidingThoughtsDestroysThemAtFrameEndAndStartsTheClock()
    {
        XenoKillTests.Level();
        XenoKillTests.Crew(1).gameObject.AddComponent<WantsToHideThought>();
        XenoKillTests.Crew(2).gameObject.AddComponent<WantsToHideThought>();
        new GameObject("Forget").AddComponent<ForgetAllHidingThoughtsAction>().TriggerAction();
        // Both thoughts still exist straight after TriggerAction, because their destruction waits
        // for the end of the frame.
        Assert.Equal(2, Object.FindObjectsOfType<WantsToHideThought>().Length);
        EngineHost.RunFrame();
        Assert.Empty(Object.FindObjectsOfType<WantsToHideThought>());
        EngineHost.RunSeconds(0.5f);
        // The upper bound of 0.52 leaves room for time steps that overshoot 0.5 s.
        Assert.InRange(ForgetAllHidingThoughtsAction.TimeSinceLastManuallyNukedHidingThoughts, 0.5f, 0.52f);
    }
}
