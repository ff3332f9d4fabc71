/*
 * Plays a level to its end through the UI. Completing both objectives or losing the whole crew
 * changes the PlaySession state, which brings up the level complete or game over view. Their
 * buttons then lead through the confirm dialog to the next level, a reload or the main menu. Play
 * resets the static analytics flags and the list of sent events, sets English, boots a new data
 * folder and runs five simulated seconds. Each case therefore starts with only the events its own
 * boot sent in Analytics.SentEvents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Articy.Unity;
using TalvaTix;
using TalvaTix.UI;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Finishing a level (complete, game over), the menu views, analytics.</summary>
public class SessionTests
{
    static void Run(float seconds) => EngineHost.RunSeconds(seconds);

    static PlaySession Session => MendelTools.PlaySession;

    /// <summary>
    /// Crew members are the tracked actors whose character is an NPC.
    /// </summary>
    static List<ActorController> Crew() => MendelTools.ActorTracker.Actors.Where(a => a.Character.IsNPC()).ToList();

    /// <summary>A fresh world running that scene, analytics flags and records cleared.</summary>
    static UIManager Play(string scene)
    {
        // Both flags are static and outlive a single test, so they are cleared before booting.
        MendelAnalytics.hasUsedDebugLevelMenu = MendelAnalytics.allowSendingEvenIfCheating = false;
        Analytics.SentEvents.Clear();
        ArticyDatabase.Localization.Language = "en";
        Scenes.Boot(Path.Combine(Path.GetTempPath(), "t5-" + Guid.NewGuid()));
        Scenes.Start(scene);
        Run(5);
        Assert.True(GameInstance.Current.Initialized);
        return MendelTools.UIManager;
    }

    /// <summary>The task reaches 1 and two crew members walk into the NPC area.</summary>
    static void CompleteObjectives()
    {
        List<LevelObjective> objectives = MendelTools.LevelObjectiveSystem.Objectives;
        // Task progress 1 alone leaves the session Playing. Two crew members entering the area,
        // plus a short run, complete it.
        objectives.Single(o => o.ObjectiveTask != null).ObjectiveTask.NormalizedProgress = 1f;
        Assert.Equal(PlaySessionState.Playing, Session.CurrentState);
        NPCArea area = objectives.Single(o => o.NPCArea != null).NPCArea;
        Crew().Take(2).ToList().ForEach(c => area.SendMessage("OnTriggerEnter", c.GetComponentInChildren<Collider>()));
        Run(0.1f);
        Assert.Equal(PlaySessionState.Completed, Session.CurrentState);
    }

    [Fact]
    public void CompletingEveryObjectiveShowsTheLevelMessageSendsTheEventAndContinueLoadsTheNextLevel()
    {
        UIManager ui = Play("LEVEL_1");
        LevelCompleteView view = ui.LevelCompleteView;
        CompleteObjectives();
        Assert.True(view.Visible);
        // The text is localized: "Level 1 complete" in English, and the key Complete.Level1 when
        // the language has no entry.
        Assert.Equal("Level 1 complete", view.LevelCompleteText.text);
        Assert.Same(view.GameView, MendelTools.GameViewController.CurrentView);
        var sent = Analytics.SentEvents.Last();
        Assert.Equal("levelCompleted", sent.Name);
        Assert.Equal("LEVEL_1", sent.Data["completedLevelName"]);
        // npcsLeftAlive is 3 with no deaths, and gameCompleted is not sent because LEVEL_1 is not
        // the last campaign level.
        Assert.Equal(3, sent.Data["npcsLeftAlive"]);
        Assert.DoesNotContain(Analytics.SentEvents, e => e.Name == "gameCompleted");
        ArticyDatabase.Localization.Language = "xx";
        Assert.Equal("Complete.Level1", view.LevelCompleteText.text);
        ArticyDatabase.Localization.Language = "en";

        // After a short run the confirm dialog replaces the view. Cancel brings the view back and
        // hides the dialog.
        view.ConfirmMainMenu();
        Run(0.1f);
        Assert.False(view.gameObject.activeSelf);
        Assert.Equal("Exit to main menu?|CONFIRM|CANCEL", DialogTexts(ui.ConfirmDialog));
        ui.ConfirmDialog.CancelPressed();
        Run(0.1f);
        Assert.True(view.Visible);
        Assert.False(ui.ConfirmDialog.gameObject.activeSelf);

        // Continue loads the next campaign level, LEVEL_2, in which the session is Playing again
        // and the view is hidden.
        view.ContinuePressed();
        Run(5);
        Assert.Equal("LEVEL_2", GameInstance.Current.CurrentLevel.name);
        Assert.Equal("LEVEL_2", SceneManager.GetActiveScene().name);
        Assert.Equal(PlaySessionState.Playing, Session.CurrentState);
        Assert.False(view.gameObject.activeSelf);
    }

    /// <summary>
    /// Joins the question, confirm and cancel texts with "|" so one assert checks all three.
    /// </summary>
    static string DialogTexts(ConfirmDialog d) => d.DialogText.text + "|" + d.ConfirmText.text + "|" + d.CancelText.text;

    [Fact]
    public void TheLastCrewDeathEndsTheGameAndRetryReloadsTheLevel()
    {
        UIManager ui = Play("LEVEL_1");
        GameOverView view = ui.GameOverView;
        List<ActorController> crew = Crew();
        // Two deaths do not end the session. The third leaves no living crew, and the game ends
        // with type CrewIsDead.
        crew[0].Die();
        crew[1].Die();
        Run(0.1f);
        Assert.Equal(PlaySessionState.Playing, Session.CurrentState);
        Assert.False(view.gameObject.activeSelf);
        crew[2].Die();
        Run(0.1f);
        Assert.Equal(PlaySessionState.GameOver, Session.CurrentState);
        Assert.Equal(GameOverType.CrewIsDead, Session.GameOverType);
        Assert.True(view.Visible);
        Assert.Equal("The crew is dead", view.ReasonText.text);

        GameInstance old = GameInstance.Current;
        // Retry reloads LEVEL_1 into a new GameInstance with all three crew alive and counts
        // exactly one restart.
        view.RetryLevelPressed();
        Run(5);
        Assert.NotSame(old, GameInstance.Current);
        Assert.Equal("LEVEL_1", GameInstance.Current.CurrentLevel.name);
        Assert.Equal(PlaySessionState.Playing, Session.CurrentState);
        Assert.Equal(3, Crew().Count(c => c.IsAlive));
        Assert.False(view.gameObject.activeSelf);
        Assert.Equal(1, MendelAnalytics.instance.levelRestartCount);
    }

    [Fact]
    public void GameOverMainMenuAsksNoShowsTheScreenQuicklyYesLoadsTheMainMenu()
    {
        UIManager ui = Play("LEVEL_1");
        GameOverView view = ui.GameOverView;
        ConfirmDialog dialog = ui.ConfirmDialog;
        Animator animator = view.GetComponent<Animator>();
        CanvasGroup group = view.GetComponent<CanvasGroup>();
        Session.GameOver(GameOverType.Blackout);
        Run(0.1f);
        Assert.Equal("Blackout", view.ReasonText.text);

        // A retry queued before ShowQuick is dropped: the next hide runs nothing.
        view.RetryLevelPressed();
        view.ShowQuick();
        Run(0.1f);
        view.Hide();
        Run(1);
        Assert.False(view.gameObject.activeSelf);
        Assert.Equal(0, MendelAnalytics.instance.levelRestartCount);
        view.Show();
        Run(0.1f);

        // MainMenuPressed hides the view first and shows the dialog only after a frame. Cancel
        // shows the view at once in the ShowQuick animation from its start, and the view becomes
        // interactable again after a short run.
        view.MainMenuPressed();
        Assert.False(dialog.gameObject.activeSelf);
        Run(0.1f);
        Assert.False(view.gameObject.activeSelf);
        Assert.True(dialog.Visible);
        Assert.Equal("Back to main menu?|Yes|No", DialogTexts(dialog));
        dialog.CancelPressed();
        Assert.True(view.Visible);
        Assert.Equal("ShowQuick", animator.CurrentState);
        Assert.Equal(0f, animator.CurrentStateTime);
        Assert.False(group.interactable);
        Run(0.1f);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.True(group.interactable);
        Assert.Equal(PlaySessionState.GameOver, Session.CurrentState);

        view.MainMenuPressed();
        Run(0.1f);
        // Two Confirm presses in a row still end in MAIN_MENU, with the state MainMenu and both
        // views hidden.
        dialog.ConfirmPressed();
        dialog.ConfirmPressed();
        Run(5);
        Assert.Equal("MAIN_MENU", SceneManager.GetActiveScene().name);
        Assert.Equal(PlaySessionState.MainMenu, Session.CurrentState);
        Assert.False(view.gameObject.activeSelf || dialog.gameObject.activeSelf);
    }

    [Fact]
    public void AnalyticsSendNothingAfterTheDebugLevelMenuUnlessOverridden()
    {
        UIManager ui = Play("MAIN_MENU");
        // Booting the main menu sends exactly one event, "start".
        Assert.Equal("start", Analytics.SentEvents.Single().Name);
        DebugLevelSelection selection = UnityEngine.Object.FindObjectOfType<MainMenu>().LevelSelection;
        selection.gameObject.SetActive(true);
        // Loading through the debug menu sets the flag that blocks sending, so completing the
        // level adds no event.
        selection.Slots[2].OnLoadLevelPressed();
        Run(5);
        CompleteObjectives();
        Assert.Single(Analytics.SentEvents);

        // After the last campaign level, Continue goes to the main menu.
        ui.LevelCompleteView.ContinuePressed();
        Run(5);
        Assert.Equal("MAIN_MENU", SceneManager.GetActiveScene().name);
        // allowSendingEvenIfCheating lifts the block. With one crew member dead, levelCompleted
        // reports 2 alive. Finishing Bridge, the last campaign level, also sends gameCompleted,
        // with npcsLeftAlive -100 and a storyNpcsLeftAlive entry.
        MendelAnalytics.allowSendingEvenIfCheating = true;
        selection = UnityEngine.Object.FindObjectOfType<MainMenu>().LevelSelection;
        selection.gameObject.SetActive(true);
        selection.Slots[2].OnLoadLevelPressed();
        Run(5);
        Crew().Last().Die();
        CompleteObjectives();
        Assert.Equal("levelCompleted|gameCompleted", string.Join("|", Analytics.SentEvents.Skip(1).Select(e => e.Name)));
        Assert.Equal(2, Analytics.SentEvents[1].Data["npcsLeftAlive"]);
        Assert.Equal(-100, Analytics.SentEvents[2].Data["npcsLeftAlive"]);
        Assert.True(Analytics.SentEvents[2].Data.ContainsKey("storyNpcsLeftAlive"));

        // Switched off, a send is refused and both the send and the flush are logged as warnings.
        var warnings = new List<string>();
        Application.LogCallback log = (m, s, t) => { if (t == LogType.Warning) warnings.Add(m); };
        Application.logMessageReceived += log;
        // While sending is off, SendTestEvent adds nothing, so the total stays at 3: start,
        // levelCompleted and gameCompleted.
        MendelAnalytics.instance.ToggleAllTo(false);
        MendelAnalytics.instance.SendTestEvent();
        MendelAnalytics.instance.ToggleAllTo(true);
        Application.logMessageReceived -= log;
        Assert.Equal(3, Analytics.SentEvents.Count);
        Assert.Equal(2, warnings.Count);
    }

    [Fact]
    public void ALevelOutsideTheCampaignGetsTheGenericTextAndOnlyLeavingCompletedHidesTheScreen()
    {
        UIManager ui = Play("LEVEL_2");
        LevelCompleteView view = ui.LevelCompleteView;
        // Removing LEVEL_2 from the main campaign makes the view fall back to the generic "Level
        // complete" text.
        Scenes.Settings.LevelFlow.MainCampaign.Remove(Scenes.Levels["LEVEL_2"]);
        CompleteObjectives();
        Assert.Equal("Level complete", view.LevelCompleteText.text);

        // Sending a Completed state change again leaves the view shown. Only StartSession, which
        // leaves Completed, hides it.
        view.HandleEvent(Session, new PlaySessionEventArgs(PlaySessionEventArgs.EventType.StateChanged, PlaySessionState.Completed));
        Run(0.1f);
        Assert.True(view.Visible);
        Session.StartSession();
        Run(0.1f);
        Assert.False(view.gameObject.activeSelf);
    }
}
