/*
 * Builds small scenes of components into a reset engine host, then drives frames or simulated
 * seconds by hand and checks text, state, matrix values and log output. The shared ToolsTests.Logs
 * list is how components report, so it is cleared before each step whose messages are inspected.
 * The localization check writes a temporary JSON table and loads it, and the language it sets
 * stays in effect after the test ends, ending on "en".
 */
using System;
using System.IO;
using System.Linq;
using Articy.Unity;
using TalvaTix.Audio;
using TalvaTix.FSM;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ComponentTests
{
    /// <summary>A fresh world with a scene of what build makes, run a frame; ToolsTests.Logs from its load.</summary>
    static void Scene(Action build)
    {
        EngineHost.Reset();
        ToolsTests.Logs.Clear();
        EngineHost.RegisterScene("T", build);
        SceneManager.LoadScene("T");
        // One frame after the load lets the components act on values the build callback set after
        // AddComponent, such as the IDs.
        EngineHost.RunFrame();
    }

    [Fact]
    public void LocalizedTextsFollowTheArticyLanguageUntilDestroyed()
    {
        ToolsTests.Logs.Clear();
        string table = Path.GetTempFileName();
        // With the "en" entry null the lookup fails, so FromID returns the key itself and logs a
        // system error that starts with that key.
        File.WriteAllText(table, "{\"en\":null}");
        ArticyDatabase.Localization.Load(table);
        Assert.Equal("K", Localize.FromID("K"));
        Assert.StartsWith("[SYSTEM ERROR] Failed to localize with K. ", ToolsTests.Logs.Last());

        // Writing to the same temp file and loading it again replaces the table, so the current
        // language now resolves K to Hello.
        File.WriteAllText(table, "{\"en\":{\"K\":\"Hello\"},\"fi\":{\"K\":\"Hei\"}}");
        ArticyDatabase.Localization.Load(table);
        LocalizeTextMesh mesh = null;
        LocalizeUGUITextDebug ui = null;
        LocalizeTextMeshPro pro = null;
        Scene(() =>
        {
            mesh = new GameObject("a").AddComponent<LocalizeTextMesh>();
            mesh.TextMesh = mesh.gameObject.AddComponent<TextMesh>();
            // Both the TextMesh localizer and the UGUI one sit on object "a", so destroying that
            // object later stops both.
            ui = mesh.gameObject.AddComponent<LocalizeUGUITextDebug>();
            ui.TextMesh = mesh.gameObject.AddComponent<Text>();
            pro = new GameObject("p").AddComponent<LocalizeTextMeshPro>();
            pro.TextMesh = pro.gameObject.AddComponent<TextMeshPro>();
            // CallbackDebug logs each lifecycle call with the object name, which shows object p
            // being disabled and re-enabled on a language change.
            pro.gameObject.AddComponent<CallbackDebug>();
            mesh.ID = ui.ID = pro.ID = "K";
        });
        Func<string[]> texts = () => new[] { mesh.TextMesh.text, ui.TextMesh.text, pro.TextMesh.text };
        Assert.Equal(new[] { "Hello", "Hello", "Hello" }, texts());
        // Logs[0] is p's Awake because Scene cleared the list just before the load.
        Assert.Equal("CallbackDebug Awake:p", ToolsTests.Logs[0]);
        ToolsTests.Logs.Clear();
        // Setting Language updates every live localizer at once, without a frame. For p the log
        // order is OnDisable, OnEnable, then the change message with the old and new text.
        ArticyDatabase.Localization.Language = "fi";
        Assert.Equal(new[] { "Hei", "Hei", "Hei" }, texts());
        Assert.Equal(new[] { "CallbackDebug OnDisable:p", "CallbackDebug OnEnable:p", "[SYSTEM] LocalizeTextMeshPro : Langugage changed - Hello => Hei" }, ToolsTests.Logs);

        // Destroy takes effect on the next frame, so RunFrame must come before the switch back to
        // "en". After that no localizer updates, and all three texts keep Hei.
        Object.Destroy(mesh.gameObject);
        Object.Destroy(pro.gameObject);
        EngineHost.RunFrame();
        ArticyDatabase.Localization.Language = "en";
        Assert.Equal(new[] { "Hei", "Hei", "Hei" }, texts());
        Assert.Equal("CallbackDebug OnDestroy:p", ToolsTests.Logs.Last());
    }

    [Fact]
    public void StateMachineFollowsWaitStatesIntoGameplayAndAWaitWithoutNextStays()
    {
        StateMachine fsm = null, lone = null;
        WaitForSecondsState wait = null;
        RandomWaitState random = null;
        GameplayState play = null;
        Scene(() =>
        {
            GameObject g = new GameObject("fsm");
            fsm = g.AddComponent<StateMachine>();
            // The machine begins in wait. Wait hands over to random after 0.5 s, and random hands
            // over to play after exactly 1 s because its min and max are equal.
            fsm.StartState = wait = g.AddComponent<WaitForSecondsState>();
            random = g.AddComponent<RandomWaitState>();
            play = g.AddComponent<GameplayState>();
            // Only play gets a StateActive object. The GameplayState added to lone has none, and
            // the log is expected to hold the StateActive missing-reference error.
            play.StateActive = new GameObject("shown");
            wait.WaitTime = 0.5f;
            wait.Settings = new StateSettings { ChangeStateOnFinished = random };
            random.RangeMin = random.RangeMax = 1f;
            random.Settings = new StateSettings { ChangeStateOnFinished = play };
            lone = new GameObject("lone").AddComponent<StateMachine>();
            var w = lone.gameObject.AddComponent<RandomWaitState>();
            w.RangeMin = w.RangeMax = 0.2f;
            // Empty settings set no ChangeStateOnFinished, so when its 0.2 s ends the lone machine
            // stays in its start state.
            w.Settings = new StateSettings();
            lone.StartState = w;
            lone.gameObject.AddComponent<GameplayState>();
        });
        Assert.Same(wait, fsm.CurrentState);
        // While another state is current, play keeps its StateActive object hidden.
        Assert.False(play.StateActive.activeSelf);
        Assert.Contains("[SYSTEM ERROR] StateActive missing reference", ToolsTests.Logs);
        // 0.6 s passes the 0.5 s wait, and the next 1.1 s passes random's fixed 1 s.
        EngineHost.RunSeconds(0.6f);
        Assert.Same(random, fsm.CurrentState);
        EngineHost.RunSeconds(1.1f);
        Assert.Same(play, fsm.CurrentState);
        Assert.True(play.StateActive.activeSelf);
        Assert.Same(lone.StartState, lone.CurrentState);
        // Leaving play through an explicit ChangeState hides its StateActive object again.
        fsm.ChangeState(wait);
        Assert.False(play.StateActive.activeSelf);
    }

    [Fact]
    public void SmallComponentsDoTheirFrameWork()
    {
        AnimatedTypeWriterEffect typer = null;
        Speedometer speed = null;
        Camera cam = null;
        Scene(() =>
        {
            typer = new GameObject("typer").AddComponent<AnimatedTypeWriterEffect>();
            typer.fullText = "Hello";
            typer.textComp = typer.gameObject.AddComponent<Text>();
            typer.tmProText = typer.gameObject.AddComponent<TextMeshProUGUI>();
            speed = new GameObject("speed").AddComponent<Speedometer>();
            cam = new GameObject("cam").AddComponent<Camera>();
            cam.gameObject.AddComponent<CameraCullingTest>();
            new GameObject("slow").AddComponent<FixedUpdatesSlowDownDebugger>();
        });
        Assert.Equal("", typer.tmProText.text);
        // Each pair sets the visible character count and runs one frame. 3 shows "Hel", 99 is
        // capped at all five letters, and -1 gives "". Both text components get the same value.
        foreach (var (count, shows) in new[] { (3, "Hel"), (99, "Hello"), (-1, "") })
        {
            typer.shouldShowCharsCount = count;
            EngineHost.RunFrame();
            Assert.Equal(new[] { shows, shows }, new[] { typer.textComp.text, typer.tmProText.text });
        }
        // With the count still at -1, the next frame leaves text written from outside as it is.
        typer.textComp.text = "kept";
        EngineHost.RunFrame();
        Assert.Equal("kept", typer.textComp.text);

        // Moving 0.1 units per frame measures 6 units per second, so the host runs frames at 1/60
        // s. At frame 120 the smoothed speed must lie between the super smoothed speed and 6.
        for (int i = 0; i <= 120; i++)
        {
            if (i == 120)
            {
                Assert.Equal(6f, speed.instantSpeed, 2);
                Assert.InRange(speed.smoothedSpeed, speed.supersSmoothedSpeed, 6f);
                // A NaN super smoothed velocity is injected before the last frame. The check after
                // the loop needs the super smoothed speed to be between 0 and 0.1 again, not NaN.
                speed.superSmoothedVelocity = new Vector3(float.NaN, 0f, 0f);
            }
            speed.transform.position += Vector3.right * 0.1f;
            EngineHost.RunFrame();
        }
        Assert.InRange(speed.supersSmoothedSpeed, 0f, 0.1f);

        // With a SpriteMask on the same object, Fill 0.75 sets the mask's alphaCutoff to 1 - 0.75
        // = 0.25.
        GradientFill fill = cam.gameObject.AddComponent<GradientFill>();
        cam.gameObject.AddComponent<SpriteMask>();
        fill.Fill = 0.75f;
        Assert.Equal(0.25f, fill.Mask.alphaCutoff);
        // CameraCullingTest leaves a culling matrix whose diagonal starts 0.5, 0.5, 1.
        Matrix4x4 m = cam.cullingMatrix;
        Assert.Equal((0.5f, 0.5f, 1f), (m.GetRow(0).x, m.GetRow(1).y, m.GetRow(2).z));
        // At timeScale 0.5, half a simulated second is enough for the debugger's GUI label to show
        // a smoothed ratio of 0.50.
        Time.timeScale = 0.5f;
        EngineHost.RunSeconds(0.5f);
        Assert.Contains("FixedUpdatesSlowDownDebugger smoothedKindOfTimeScale:0.50", EngineHost.GuiLabels);
    }
}
