/*
 * Boots the game into a fresh temporary data folder, starts a named scene and advances the engine
 * host for a set time, then checks the state it reached. The gameplay level is checked for loading
 * screen, time scale, play session, NPC count and the Articy level variable; the main menu is
 * checked for the variable reset, the one-time privacy prompt and the debug console. Log lines are
 * captured by subscribing to Application.logMessageReceived around the run and unsubscribing
 * afterwards, so no handler outlives its test.
 */
using System.Collections.Generic;
using System.IO;
using Articy.Unity;
using TalvaTix;
using UnityEngine;
using Xunit;

public class StartTests
{
    private static string NewDataFolder()
    {
        // A random file name under the temp path gives each call its own empty folder, so stored
        // state such as the privacy acceptance starts absent.
        string path = Path.Combine(Path.GetTempPath(), "mendel-" + Path.GetRandomFileName());
        Directory.CreateDirectory(path);
        return path;
    }

    private static void Run(string dataPath, string scene, float seconds)
    {
        // Boot must come before Start, and RunSeconds advances simulated time so startup work
        // spread over frames is done before the asserts.
        Scenes.Boot(dataPath);
        Scenes.Start(scene);
        EngineHost.RunSeconds(seconds);
    }

    [Fact]
    public void GameplayLevelStartsWithTheLoadingScreenHidden()
    {
        var log = new List<string>();
        Application.LogCallback record = (text, trace, type) => log.Add(text);
        Application.logMessageReceived += record;
        Run(NewDataFolder(), "LEVEL_1", 3f);
        Application.logMessageReceived -= record;

        Assert.True(GameInstance.Current.Initialized);
        Assert.Contains(log, x => x.Contains("Game instance initialized!"));
        Assert.False(MendelTools.LoadingScreen.gameObject.activeInHierarchy);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(PlaySessionState.Playing, MendelTools.PlaySession.CurrentState);
        Assert.Equal(3, MendelTools.ActorTracker.Actors.FindAll(x => x.Character.IsNPC()).Count);
        Assert.Equal(1, ArticyDatabase.DefaultGlobalVariables.Variables["GENERAL.CURRENT_LEVEL"]);
    }

    [Fact]
    public void MainMenuStartResetsTheArticyVariables()
    {
        Scenes.Boot(NewDataFolder());
        // The variable is set after Boot but before Start, so the assert shows that entering the
        // main menu removes it.
        ArticyDatabase.DefaultGlobalVariables.SetVariableByString("GENERAL.CURRENT_LEVEL", 3);
        Scenes.Start("MAIN_MENU");
        EngineHost.RunSeconds(2f);

        Assert.Equal(PlaySessionState.MainMenu, MendelTools.PlaySession.CurrentState);
        Assert.False(ArticyDatabase.DefaultGlobalVariables.Variables.ContainsKey("GENERAL.CURRENT_LEVEL"));
    }

    [Fact]
    public void MainMenuAsksForPrivacyOnceThenOpensTheEntryView()
    {
        string data = NewDataFolder();
        Run(data, "MAIN_MENU", 2f);
        var privacy = MendelTools.UIManager.PrivacyPolicy;
        Assert.True(privacy.gameObject.activeInHierarchy);
        Assert.False(TalvaTix.UI.MainMenu.Current.EntryView.Visible);

        privacy.Accept();
        EngineHost.RunFrame();
        Assert.True(TalvaTix.UI.MainMenu.Current.EntryView.Visible);

        // The same data folder is reused here, so this run sees the stored acceptance: the policy
        // stays hidden and the entry view is visible at once.
        Run(data, "MAIN_MENU", 2f);
        Assert.False(MendelTools.UIManager.PrivacyPolicy.gameObject.activeInHierarchy);
        Assert.True(TalvaTix.UI.MainMenu.Current.EntryView.Visible);
    }

    [Fact]
    public void ConsoleLineRunsItsCommandAndAnUnknownOneIsAnError()
    {
        Run(NewDataFolder(), "MAIN_MENU", 1f);
        // The loading screen is shown and given half a second before the bar's state is read as
        // the baseline.
        MendelTools.LoadingScreen.Show();
        EngineHost.RunSeconds(0.5f);
        var bar = MendelTools.LoadingScreen.ProgressBar.gameObject;
        bool before = bar.activeInHierarchy;
        var errors = new List<string>();
        Application.LogCallback record = (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += record;
        // The first command must flip the bar's active state; the second names no known command
        // and must log exactly one error that contains its name.
        MendelTools.DebugConsole.Run("ToggleLoadingBar");
        MendelTools.DebugConsole.Run("NoSuchCommand 1 2");
        Application.logMessageReceived -= record;

        Assert.NotEqual(before, bar.activeInHierarchy);
        Assert.Single(errors);
        Assert.Contains("NoSuchCommand", errors[0]);
    }
}
