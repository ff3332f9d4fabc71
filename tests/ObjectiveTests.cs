/*
 * Runs objective scenarios in LEVEL_1, which holds one task objective and one NPC-area objective.
 * Completing both ends the play session. Map markers follow each objective and show its progress
 * and crew count, and tapping a marker sends the selected crew member there. The Amanda view
 * tutorial and the dialog players react to objective state and to dialogue flow. Each case boots a
 * new data folder, starts LEVEL_1 and runs one simulated second. Area entry and exit are driven by
 * SendMessage with the actor's child collider rather than by physics.
 */
using System.IO;
using System.Linq;
using Articy.Mendel;
using PMobile.MultiTouch;
using TalvaTix;
using TalvaTix.Dialog;
using TalvaTix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Objectives, their map markers, the Amanda view tutorial and the dialogue players, in LEVEL_1.</summary>
public class ObjectiveTests
{
    /// <summary>
    /// Returns the first loaded component of that type whose object has the given name. First
    /// throws if there is none.
    /// </summary>
    static T Get<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(x => x.name == name);

    static void Level()
    {
        Scenes.Boot(Path.Combine(Path.GetTempPath(), "t7-" + Path.GetRandomFileName()));
        Scenes.Start("LEVEL_1");
        EngineHost.RunSeconds(1f);
        Assert.True(GameInstance.Current.Initialized);
    }

    static void Trigger(LevelObjective area, string message, string actor) =>
        area.SendMessage(message, Get<ActorController>(actor).GetComponentInChildren<Collider>());

    [Fact]
    public void ObjectivesCompleteFromTaskAndFromAreaThenTheLevelCompletes()
    {
        Level();
        LevelObjective task = Get<LevelObjective>("TaskObjective"), area = Get<LevelObjective>("AreaObjective");
        Assert.Equal(2, MendelTools.LevelObjectiveSystem.Objectives.Count);
        // The task objective carries the tutorial tag. A freshly created tag marks nothing, so the
        // lookup returns null.
        Assert.Same(task, MendelTools.BehaviorRegister.GetFirstComponentMarkedWith<LevelObjective>(Scenes.TutorialTag));
        Assert.Null(MendelTools.BehaviorRegister.GetFirstComponentMarkedWith<LevelObjective>(ScriptableObject.CreateInstance<MarkedObjectTag>()));

        // Progress below 1 keeps the objective Active, and reaching 1 completes it at once, with
        // no frame.
        task.ObjectiveTask.NormalizedProgress = 0.9f;
        Assert.Equal(LevelObjectiveState.Active, task.State);
        task.ObjectiveTask.NormalizedProgress = 1f;
        Assert.Equal(LevelObjectiveState.Completed, task.State);

        // The alien does not count and Crew1 leaves again, so after Crew2 the area holds one of
        // the two needed. Crew3 makes two, which completes the area, and with the task already
        // done the session completes.
        Trigger(area, "OnTriggerEnter", "Alien");
        Trigger(area, "OnTriggerEnter", "Crew1");
        Trigger(area, "OnTriggerExit", "Crew1");
        Trigger(area, "OnTriggerEnter", "Crew2");
        Assert.Equal(1, area.NPCArea.NpcCount);
        Assert.Equal(LevelObjectiveState.Active, area.State);
        Assert.Equal(PlaySessionState.Playing, MendelTools.PlaySession.CurrentState);
        Trigger(area, "OnTriggerEnter", "Crew3");
        Assert.Equal(LevelObjectiveState.Completed, area.State);
        Assert.Equal(PlaySessionState.Completed, MendelTools.PlaySession.CurrentState);
    }

    [Fact]
    public void MarkersFollowShowProgressAndCountsSelectionTapAndRetarget()
    {
        Level();
        LevelObjective task = Get<LevelObjective>("TaskObjective"), area = Get<LevelObjective>("AreaObjective");
        LevelObjectiveMapElement[] markers = Object.FindObjectsOfType<LevelObjectiveMapElement>();
        LevelObjectiveMapElement mt = markers.Single(m => m.AttachedObjective == task), ma = markers.Single(m => m.AttachedObjective == area);
        // After a frame the marker sits at the objective's location, with its up axis along world
        // forward so it lies flat on the map.
        task.Location.transform.position = new Vector3(1, 0, 2);
        EngineHost.RunFrame();
        Assert.True(mt.transform.position == task.Location.transform.position);
        Assert.True(mt.transform.rotation * Vector3.up == Vector3.forward);

        // The progress element is hidden at first and shown once progress is set to 0.5, with the
        // fill equal to the progress.
        Assert.False(mt.ProgressElement.activeSelf);
        task.ObjectiveTask.NormalizedProgress = 0.5f;
        Assert.True(mt.ProgressElement.activeSelf);
        Assert.Equal(0.5f, mt.Progress.Fill);
        // Only the area marker shows a crew count, written as count over required ("0/2"), and it
        // is shown after the count becomes 1.
        Assert.False(mt.NPCAreaElement.gameObject.activeSelf);
        Assert.Equal("0/2", ma.NPCAreaElement.CountText.text);
        area.NPCArea.NpcCount = 1;
        Assert.Equal("1/2", ma.NPCAreaElement.CountText.text);
        Assert.True(ma.NPCAreaElement.gameObject.activeSelf);

        ActorController crew = Get<ActorController>("Crew1");
        // Selecting a crew member alone does not mark the marker. A tap assigns the objective,
        // sets the agent's destination to its location and sets Selected on that marker only.
        MendelTools.ActorTracker.SelectActor(crew);
        Assert.False(ma.Anim.GetBool("Selected"));
        MendelTools.TouchControls.Tap(ma, new TouchTracker());
        Assert.Same(area, crew.CurrentObjective);
        Assert.True(crew.NavMeshAgent.destination == area.Location.transform.position);
        Assert.True(ma.Anim.GetBool("Selected"));
        Assert.False(mt.Anim.GetBool("Selected") || ma.Anim.GetBool("Highlighted"));
        // Highlighted follows the objective's flag, and deselecting the actor clears Selected.
        area.Highlighted = true;
        Assert.True(ma.Anim.GetBool("Highlighted"));
        MendelTools.ActorTracker.SelectActor(null);
        Assert.False(ma.Anim.GetBool("Selected"));

        // With PROTO_MAIN as the active scene, a tap on the task marker does not reassign, so the
        // crew member keeps the area objective.
        EngineHost.RegisterScene("PROTO_MAIN", () => { });
        SceneManager.LoadScene("PROTO_MAIN", LoadSceneMode.Additive);
        EngineHost.RunFrame();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("PROTO_MAIN"));
        MendelTools.ActorTracker.SelectActor(crew);
        MendelTools.TouchControls.Tap(mt, new TouchTracker());
        Assert.Same(area, crew.CurrentObjective);

        // Retarget from the area objective to the task one: the area must no longer reach the marker.
        MendelTools.GameViewController.MapGameView.Flipped = true;
        ma.SetTarget(task);
        Assert.True(ma.transform.rotation * Vector3.up == Vector3.forward * -1f);
        // Once retargeted, area count changes no longer show the NPC element, and the marker shows
        // the task's progress element.
        area.NPCArea.NpcCount = 2;
        Assert.True(ma.ProgressElement.activeSelf);
        Assert.False(ma.NPCAreaElement.gameObject.activeSelf);
        // A null target hides the marker.
        ma.SetTarget(null);
        Assert.False(ma.gameObject.activeSelf);
    }

    [Fact]
    public void TutorialHidesTheImagesUntilItsObjectiveIsDoneAndItsDialogueHasPlayed()
    {
        Level();
        AmandaViewButtonTutorial tutorial = Object.FindObjectOfType<AmandaViewButtonTutorial>();
        // Passing true also collects images on inactive children.
        Image[] images = tutorial.GetComponentsInChildren<Image>(true);
        void Shown(bool shown)
        {
            Assert.All(images, i => Assert.Equal(shown, i.enabled));
            // The static disabled flag must always be the inverse of the images' enabled state.
            Assert.Equal(!shown, AmandaViewButtonTutorial.amandaViewButtonsDisabledByTutorial);
        }
        Shown(false);
        MarkedObjectTag tag = tutorial.amandaViewControllngObjectiveTag;
        // The object is disabled and enabled around each tag swap so the new tag takes effect.
        // With an unused tag no objective controls the view, and the images show. Restoring the
        // tag hides them again.
        tutorial.gameObject.SetActive(false);
        tutorial.amandaViewControllngObjectiveTag = ScriptableObject.CreateInstance<MarkedObjectTag>();
        tutorial.gameObject.SetActive(true);
        EngineHost.RunSeconds(0.3f);
        Shown(true);
        tutorial.gameObject.SetActive(false);
        tutorial.amandaViewControllngObjectiveTag = tag;
        tutorial.gameObject.SetActive(true);
        EngineHost.RunSeconds(0.1f);
        Shown(false);

        // Completing the task and playing the debug dialogue is not enough. After the tutorial
        // dialogue starts, the images stay hidden for one second and appear with a blink trigger
        // by four seconds.
        Get<LevelObjective>("TaskObjective").ObjectiveTask.NormalizedProgress = 1f;
        MendelTools.DialogPlayer.Play(Scenes.DebugDialogue);
        EngineHost.RunSeconds(5f);
        MendelTools.DialogPlayer.Play(Scenes.TutorialDialogue);
        EngineHost.RunSeconds(1f);
        Shown(false);
        Assert.False(tutorial.GetComponent<Animator>().WasTriggered("blink"));
        EngineHost.RunSeconds(3f);
        Shown(true);
        Assert.True(tutorial.GetComponent<Animator>().WasTriggered("blink"));
    }

    [Fact]
    public void DialogPlayerKeepsPlayDataUntilTheFlowEndsAndCountsLivingCrew()
    {
        Level();
        DialogPlayer player = MendelTools.DialogPlayer;
        // ActorsAliveCount counts the three crew members in the level, and the count drops when
        // one dies.
        Assert.Equal(3, player.ActorsAliveCount());
        Get<ActorController>("Crew1").Die();
        Assert.Equal(2, player.ActorsAliveCount());

        // With AutoPlayDialogs off the flow waits, so the play data is still held after five
        // seconds. Played again with auto play on, the data is cleared once the flow ends, between
        // 2.5 and 3.5 s.
        player.AutoPlayDialogs = false;
        player.Play(Scenes.TutorialDialogue);
        EngineHost.RunSeconds(5f);
        Assert.Same(Scenes.TutorialDialogue, player.CurrentPlayData.Dialogue);
        player.AutoPlayDialogs = true;
        player.Play(Scenes.TutorialDialogue);
        EngineHost.RunSeconds(2.5f);
        Assert.NotNull(player.CurrentPlayData);
        EngineHost.RunSeconds(1f);
        Assert.Null(player.CurrentPlayData);
    }

    [Fact]
    public void DebugDialogPlayerShowsALineASecondAndClosesOnAOrFourTouches()
    {
        Level();
        ((DialogueFragment)Scenes.DebugDialogue.Children[0]).Targets.Add(new Dialogue());
        DrarenixGenericDebugButton button = new GameObject("DebugButton").AddComponent<DrarenixGenericDebugButton>();
        button.thisFunc = DrarenixGenericDebugButton.DrarenixGenericDebugFunctionality.DebugPlayADialog;
        // The debug player adds one block per reached line, ending in a blank label. The first
        // block has 5 labels and the next has 4, so the totals are 5 after 0.5 s and 9 after 1.5
        // s.
        button.OnPress();
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(5, EngineHost.GuiLabels.Count);
        EngineHost.RunSeconds(1f);
        Assert.Equal(9, EngineHost.GuiLabels.Count);
        EngineHost.RunSeconds(1.6f);
        Assert.Equal(new[]
        {
            "OnFlowPlayerPaused Debug line one", "OnBranchesUpdated", "\ttarg:Debug line two", "\ttarg:CANT:Articy.Mendel.Dialogue", "",
            "OnFlowPlayerPaused Debug line two", "OnBranchesUpdated", "\ttarg:Debug line three", "",
            "OnFlowPlayerPaused Debug line three", "OnBranchesUpdated", "\ttarg:End of dialogue", "",
            "OnFlowPlayerPaused End of dialogue", "OnBranchesUpdated", "",
        }, EngineHost.GuiLabels);

        // Pressing A closes the debug player within a frame. A new one opened from the button
        // closes on a frame with four touches, and its labels are gone by the frame after.
        Input.SetKeyDown(KeyCode.A);
        EngineHost.RunFrame();
        Assert.Null(Object.FindObjectOfType<DrarenixDebugPlayADialog>());
        button.OnPress();
        EngineHost.RunFrame();
        Assert.NotEmpty(EngineHost.GuiLabels);
        Input.touchCount = 4;
        EngineHost.RunFrame();
        Input.touchCount = 0;
        Assert.Null(Object.FindObjectOfType<DrarenixDebugPlayADialog>());
        EngineHost.RunFrame();
        Assert.Empty(EngineHost.GuiLabels);
    }
}
