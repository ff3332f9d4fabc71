/*
 * Boots the example with a temporary data folder, starts one scene and runs simulated seconds
 * until the GameInstance has initialized. It then drives the SceneLoader, LoadingScreen, debug
 * level menu and SaveSystem. A level load swaps only the level scene, while PERSISTENT_SCENE,
 * UI_SCENE and AUDIO_SCENE stay loaded. Every reload creates a new GameInstance, which the checks
 * detect by comparing references. Saves are JSON files under Profiles in the data folder, and a
 * corrupt PlayerData.json falls back to defaults with one logged error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Articy.Unity;
using TalvaTix;
using TalvaTix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelLoadingTests
{
    /// <summary>Boots the example in a fresh data folder (or the given one) and runs the start scene's initialization.</summary>
    private static string Boot(string scene, string dir = null)
    {
        // A new GUID folder per call keeps saves and player data apart between tests. Passing dir
        // lets a test put files in place before booting.
        dir = dir ?? Path.Combine(Path.GetTempPath(), "t4-" + Guid.NewGuid());
        Scenes.Boot(dir);
        Scenes.Start(scene);
        EngineHost.RunSeconds(3);
        return dir;
    }

    /// <summary>
    /// Finds crew by object name, Crew1 to Crew3, in the tracker's current list, so after a reload
    /// it returns the new instances.
    /// </summary>
    private static ActorController Crew(int i) => MendelTools.ActorTracker.Actors.Find(a => a.name == "Crew" + i);

    [Fact]
    public void LoadLevelSwapsLevelScenesShowsProgressAndHidesScreenOnceInitialized()
    {
        Boot("LEVEL_1");
        SceneLoader loader = MendelTools.SceneLoader;
        LoadingScreen screen = MendelTools.LoadingScreen;
        GameInstance old = GameInstance.Current;
        // Right after LoadLevel the state is Loading and the screen is active but still at alpha
        // 0. The fade and the load advance only as frames run.
        loader.LoadLevel(Scenes.Levels["LEVEL_2"]);
        Assert.Equal(LevelState.Loading, loader.State);
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal(0f, screen.canvasGroup.alpha);
        var progress = new List<float>();
        // The bar value is sampled once per frame while loading. 0.9 must appear among the
        // samples, and the bar reaches 1 only after the level has initialized.
        while (loader.State == LevelState.Loading)
        {
            EngineHost.RunFrame();
            progress.Add(screen.ProgressBar.value);
        }
        Assert.Contains(0.9f, progress);
        Assert.Equal("Loading.. (LEVEL_2)", screen.LoadingText.text);
        // Loading ending is not the end of setup. Three more seconds let the new GameInstance
        // initialize and the screen hide.
        EngineHost.RunSeconds(3);
        Assert.NotSame(old, GameInstance.Current);
        Assert.True(GameInstance.Current.Initialized);
        Assert.Equal("LEVEL_2", SceneManager.GetActiveScene().name);
        Assert.False(SceneLoader.IsSceneLoaded("LEVEL_1"));
        Assert.All(new[] { "PERSISTENT_SCENE", "UI_SCENE", "AUDIO_SCENE" }, s => Assert.True(SceneLoader.IsSceneLoaded(s)));
        Assert.Equal(1f, screen.ProgressBar.value);
        Assert.False(screen.gameObject.activeSelf);
    }

    [Fact]
    public void LoadingScreenFadesOnUnscaledTimeAndSwitchesBackground()
    {
        Boot("LEVEL_1");
        LoadingScreen s = MendelTools.LoadingScreen;
        // timeScale 0 shows the fade runs on unscaled time. After 0.125 s alpha is partway, and by
        // 0.325 s the screen is fully visible.
        Time.timeScale = 0f;
        s.Show();
        EngineHost.RunSeconds(0.125f);
        Assert.InRange(s.canvasGroup.alpha, 0.3f, 0.7f);
        Assert.Equal(LoadingScreenState.InTransition, s.visibilityState);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(LoadingScreenState.FullyVisible, s.visibilityState);
        Assert.Equal(1f, s.canvasGroup.alpha);
        // The debug console command ToggleLoadingBar hides the progress bar.
        MendelTools.DebugConsole.Run("ToggleLoadingBar");
        Assert.False(s.ProgressBar.gameObject.activeSelf);
        s.Hide();
        EngineHost.RunSeconds(0.35f);
        Assert.Equal(LoadingScreenState.FullyInVisible, s.visibilityState);
        Assert.False(s.gameObject.activeSelf);
        // Hide is cut short after 0.1 s by another Show, and the screen must still end active and
        // fully visible.
        s.Show();
        EngineHost.RunSeconds(0.35f);
        s.Hide();
        EngineHost.RunSeconds(0.1f);
        s.Show();
        EngineHost.RunSeconds(0.5f);
        Assert.True(s.gameObject.activeSelf && s.visibilityState == LoadingScreenState.FullyVisible);
        s.Show();
        // Hide(true) acts at once, with no frame: just after a Show the object is inactive and
        // alpha is 0.
        s.Hide(true);
        Assert.False(s.gameObject.activeSelf);
        Assert.Equal(0f, s.canvasGroup.alpha);

        // SetProgress sets the bar and shows the plain "Loading.." text, without a level name.
        s.SetProgress(0.5f);
        Assert.Equal(("Loading..", 0.5f), (s.LoadingText.text, s.ProgressBar.value));
        // The two backgrounds exclude each other: OpeningLogo shows the logo and hides BG, and
        // Default does the reverse.
        s.SetLoadingScreen(LoadingScreenBG.OpeningLogo);
        Assert.True(s.OpeningLogo.activeSelf);
        Assert.False(s.BG.gameObject.activeSelf);
        s.SetLoadingScreen(LoadingScreenBG.Default);
        Assert.False(s.OpeningLogo.activeSelf);
        Assert.True(s.BG.gameObject.activeSelf);
    }

    [Fact]
    public void DebugSlotsShowCampaignLevelsAndPressLoadsThatLevel()
    {
        Boot("MAIN_MENU");
        DebugLevelSelection selection = MainMenu.Current.LevelSelection;
        // Activating the selection and running a frame fills the slots from the campaign. The
        // fourth slot stays hidden because three levels are listed.
        selection.gameObject.SetActive(true);
        EngineHost.RunFrame();
        DebugLoadLevelSlot[] slots = selection.Slots;
        Assert.Equal(new[] { "Cargo bay", "Engine room", "Bridge" }, slots.Take(3).Select(x => x.LevelNameText.text));
        Assert.False(slots[3].gameObject.activeSelf);
        // Language "xx" has no entries, so the slot shows its key, Level.LEVEL 1, which shows that
        // level names go through localization.
        ArticyDatabase.Localization.Language = "xx";
        string untranslated = slots[0].LevelNameText.text;
        ArticyDatabase.Localization.Language = "en";
        Assert.Equal("Level.LEVEL 1", untranslated);
        MendelAnalytics.hasUsedDebugLevelMenu = false;
        // Pressing a slot sets the static debug-menu flag at once and then loads that slot's
        // level, here LEVEL_2.
        slots[1].OnLoadLevelPressed();
        Assert.True(MendelAnalytics.hasUsedDebugLevelMenu);
        MendelAnalytics.hasUsedDebugLevelMenu = false;
        EngineHost.RunSeconds(4);
        Assert.Equal(Scenes.Levels["LEVEL_2"], GameInstance.Current.CurrentLevel);
        Assert.True(GameInstance.Current.Initialized);
    }

    [Fact]
    public void RetryRestoresSavedActorsAndSkipsTheLevelStartSave()
    {
        string dir = Boot("LEVEL_1");
        // Booting a level writes a level start save named after the level.
        Assert.True(File.Exists(Path.Combine(dir, "Profiles", "LEVEL_1.json")));
        SaveSystem save = MendelTools.SaveSystem;
        Crew(1).NavMeshAgent.Warp(new Vector3(3f, 0f, 3f));
        Crew(2).Die();
        // Saving after the warp and the death records both, so the retry can restore them.
        save.SaveProgressForLevel(save.CurrentLevel);
        int restarts = MendelAnalytics.instance.levelRestartCount;
        GameInstance old = GameInstance.Current;
        // RetryLevel starts a save load and counts a restart before any frame runs.
        MendelTools.UIManager.GameOverView.RetryLevel();
        Assert.True(save.SaveLoadInProgress);
        Assert.Equal(restarts + 1, MendelAnalytics.instance.levelRestartCount);
        while (save.SaveLoadInProgress)
        {
            EngineHost.RunFrame();
        }
        Assert.NotSame(old, GameInstance.Current);
        // Restored state: crew 1 at the saved spot, crew 2 dead, crew 3 alive.
        Assert.Equal(new Vector3(3f, 0f, 3f), Crew(1).transform.position);
        Assert.Equal(new[] { false, true }, new[] { Crew(2).IsAlive, Crew(3).IsAlive });
        EngineHost.RunSeconds(1);
        // After the reload settles, the loaded progress is the only entry, so the level start save
        // was skipped on retry.
        Assert.Same(save.LoadedProgress, save.ProgressList.Single());
    }

    [Fact]
    public void CheckpointWithoutSavedProgressStillReloadsTheLevel()
    {
        Boot("LEVEL_1");
        SaveSystem save = MendelTools.SaveSystem;
        // With no saved progress, LoadCheckpoint still reloads the level fresh, and the dead crew
        // member is alive again.
        save.ProgressList.Clear();
        Crew(1).Die();
        GameInstance old = GameInstance.Current;
        save.LoadCheckpoint();
        EngineHost.RunSeconds(3);
        Assert.NotSame(old, GameInstance.Current);
        Assert.True(GameInstance.Current.Initialized);
        Assert.False(save.SaveLoadInProgress);
        Assert.True(Crew(1).IsAlive);
    }

    [Fact]
    public void LevelIndexIsOneBasedAndMinusOneWhenAbsent()
    {
        Boot("LEVEL_2");
        // CURRENT_LEVEL is one-based, so LEVEL_2 gives 2. A scene not in the level flow gives -1.
        Assert.Equal(2, ArticyDatabase.DefaultGlobalVariables.Variables["GENERAL.CURRENT_LEVEL"]);
        Assert.Equal(-1, Scenes.Settings.LevelFlow.GetLevelIndexByName("MAIN_MENU"));
    }

    [Fact]
    public void CorruptPlayerDataGivesDefaultsAndIsLogged()
    {
        string dir = Path.Combine(Path.GetTempPath(), "t4-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        // Invalid JSON in PlayerData.json must produce exactly one error naming the file and leave
        // default player data, and initialization must still finish.
        File.WriteAllText(Path.Combine(dir, "PlayerData.json"), "{not json");
        var errors = new List<string>();
        // Only Error-type messages are collected, and the handler is removed once the boot is
        // done.
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;
        Boot("LEVEL_1", dir);
        Application.logMessageReceived -= log;
        Assert.Contains("PlayerData.json", Assert.Single(errors));
        Assert.False(MendelTools.SaveSystem.PlayerData.AcceptedPrivacyPolicy);
        Assert.True(GameInstance.Current.Initialized);
    }
}
