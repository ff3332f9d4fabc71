/*
 * Exercises the debug tooling: the important-log overlay and its switches, the generic debug
 * button's functions, and the sender that posts device info plus a log tail to a form address. A
 * static constructor hooks Application.logMessageReceived once for the whole class into the shared
 * Logs list, and Boot clears that list after the scene settles, so checks see only messages from
 * after startup. What is drawn on screen is checked through EngineHost.GuiLabels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TalvaTix;
using TalvaTix.Mobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Btn = DrarenixGenericDebugButton;
using F = DrarenixGenericDebugButton.DrarenixGenericDebugFunctionality;
using L = DrarenixImportantLog;
using Object = UnityEngine.Object;
using Sender = DeviceInfoAndLogTailSender;

public class ToolsTests
{
    /// <summary>The engine's log messages since the last Clear.</summary>
    internal static readonly List<string> Logs = new List<string>();

    /// <summary>
    /// The handler is never removed, so Logs keeps collecting across every test in this class; each
    /// part that reads it clears it first.
    /// </summary>
    static ToolsTests() => Application.logMessageReceived += (c, s, t) => Logs.Add(c);

    /// <summary>Boots the example with its data in dir and starts the scene; Logs from then on.</summary>
    static void Boot(string scene, string dir)
    {
        Scenes.Boot(dir);
        Scenes.Start(scene);
        EngineHost.RunSeconds(3);
        Logs.Clear();
    }

    [Fact]
    public void ImportantLogShowsLinesNavTroubleAndAllLogsOnlyWithEnableDebugFile()
    {
        // A unique folder per run; the second Boot reuses it, so the debug file written into it is
        // seen there.
        string dir = Path.Combine(Path.GetTempPath(), "t8-" + Guid.NewGuid());
        Boot("LEVEL_1", dir);
        L.Log("hidden");
        EngineHost.RunFrame();
        // Without the debug file the message still reaches the engine log with its type prefix,
        // but no GUI label shows it.
        Assert.EndsWith("DrarenixImportantLog:hidden", Logs.Last());
        Assert.DoesNotContain(EngineHost.GuiLabels, l => l.Contains("hidden"));

        // An empty enabledebug.txt in the data folder is what makes the next boot draw logs on
        // screen.
        File.WriteAllText(Path.Combine(dir, "enabledebug.txt"), "");
        Boot("LEVEL_1", dir);
        L.ShowAllLogging = true;
        L.ShowAllLogging = true;
        L.ShowStackTracesWhileLogging = true;
        L.Log("one", 1f);
        Debug.LogWarning("seen");
        // A message logged from another thread must not be among the shown logs; Join makes sure
        // it was logged before the check.
        var worker = new System.Threading.Thread(() => Debug.Log("worker"));
        worker.Start();
        worker.Join();
        Assert.DoesNotContain(L.shownAllLogs, l => l.Contains("]worker"));
        Input.touchCount = 1;
        Time.timeScale = 0f;
        EngineHost.RunSeconds(5.5f);
        Assert.Single(Object.FindObjectsOfType<L>());
        Assert.Contains(EngineHost.GuiLabels, l => l.EndsWith("DrarenixImportantLog:one"));
        Assert.Single(EngineHost.GuiLabels, l => l.StartsWith("[Warning") && l.Contains("]seen\n   at "));
        Input.touchCount = 0;
        EngineHost.RunFrame();
        Assert.DoesNotContain(EngineHost.GuiLabels, l => l.Contains("]seen"));
        Time.timeScale = 1f;
        EngineHost.RunSeconds(1.1f);
        Assert.DoesNotContain(EngineHost.GuiLabels, l => l.EndsWith(":one"));

        // Stopping the agent while giving it a far target leaves Crew1 not moving, which the nav
        // debug shows as a label with its name, about 2 seconds elapsed and NotMoving; Crew2 has
        // no target and gets no label.
        ActorController crew = MendelTools.ActorTracker.Actors.Find(a => a.name == "Crew1");
        crew.NavMeshAgent.isStopped = true;
        crew.SetNavigationTarget(new Vector3(0f, 0f, 40f));
        L.shouldNoticeablyDebugNav = true;
        EngineHost.RunSeconds(2.5f);
        Assert.Contains(EngineHost.GuiLabels, l => l.StartsWith("Crew1\tfor:2.") && l.EndsWith(" NotMoving"));
        Assert.DoesNotContain(EngineHost.GuiLabels, l => l.StartsWith("Crew2"));
        L.ShowAllLogging = L.ShowStackTracesWhileLogging = L.shouldNoticeablyDebugNav = false;
        // Turning the switches off must leave warnings with no stack trace.
        Assert.Equal(StackTraceLogType.None, Application.GetStackTraceLogType(LogType.Warning));
    }

    [Fact]
    public void DebugButtonsToggleFlagsScaleTheScreenAndAddOneFpsMeter()
    {
        Boot("MAIN_MENU", Path.Combine(Path.GetTempPath(), "t8-" + Guid.NewGuid()));
        Btn b = new GameObject("DebugButton").AddComponent<Btn>();
        b.optionalResultText = b.gameObject.AddComponent<Text>();
        // Each pair is a button function and a getter of the static flag it drives; one press must
        // flip the flag and a second must flip it back.
        var flags = new (F, Func<bool>)[]
        {
            (F.AutomaticOptmization, () => DrarenixRuntimeOptimizer.autoRun),
            (F.OutLineSeparateToGOs, () => QuickOutline.doSeparateOutlinesToCopyGameObjects),
            (F.OutlineDoWithMeshGeneration, () => QuickOutline.replaceWithMeshGeneration),
            (F.ToggleAllowTogglAnimModeAndThirdPerson, () => Btn.allowTogglAnimModeAndThirdPerson),
            (F.KillOutlines, () => Btn.killOutlines),
            (F.TryForceBatchOutlines, () => Btn.tryForceBatchOutlines),
            (F.ToggleOldNewTouchHandling, () => MapViewControlState.useNewPanPinch),
            (F.Toggle3dRendScaling, () => DrarenixRuntimeOptimizer.doConvertDirectRenderCamsToUseRenderTex),
            (F.OutLineDebugPerf, () => Btn.debugOutlinePerf),
            (F.OutLineTryUseBaked, () => Btn.outlineTryUseBaked),
        };
        foreach (var (func, flag) in flags)
        {
            bool was = flag();
            b.thisFunc = func;
            b.OnPress();
            Assert.NotEqual(was, flag());
            b.OnPress();
            Assert.Equal(was, flag());
        }
        // Each resolution function sets an exact screen size, and the list ends on SetResOrig,
        // leaving the screen at 1920x1080.
        foreach (var (func, size) in new[] { (F.SetResMed, (960, 540)), (F.SetResLow, (633, 356)), (F.SetResOrig, (1920, 1080)) })
        {
            b.thisFunc = func;
            b.OnPress();
            Assert.Equal(size, (Screen.width, Screen.height));
        }
        b.thisFunc = F.AddFpsMeter;
        // Two presses must still leave a single FPS counter, placed in the persistent scene.
        b.OnPress();
        b.OnPress();
        StableFPSCounter fps = Assert.Single(Object.FindObjectsOfType<StableFPSCounter>());
        Assert.Equal("PERSISTENT_SCENE", fps.gameObject.scene.name);
        EngineHost.RunSeconds(1f);
        // After one second at the default frame time of 1/60 s the meter shows 60.0 FPS.
        Assert.Contains("60.0 FPS", EngineHost.GuiLabels);
        // The slider value is stored unrounded as the render scale, while the result text shows it
        // to two decimals.
        b.SlidedSlider(0.3333f);
        Assert.Equal(0.3333f, DirectRenderCameraToRenderTexConvertor.resolutionScaleTouse);
        Assert.Equal("0.33", b.optionalResultText.text);
    }

    [Fact]
    public void DeviceReportPostsDeviceInfoAndLogTailToTheFormAddress()
    {
        EngineHost.Reset();
        // With stack traces off, each recorded line ends in the message and a newline, as the m9
        // check expects.
        DrarenixRuntimeOptimizer.SetGlobalStackTraceLogType(StackTraceLogType.None);
        // A listener on port 0 gets a free port from the OS; the port is read and released so
        // HttpListener can bind it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Sender.formUrl = url;
        Sender.loggeds.Clear();
        Sender.StartRecordLogging();
        // Twelve messages are logged but only the first ten are kept, ending with m9; the added
        // line then lands after that start block.
        for (int i = 0; i < 12; i++)
        {
            Debug.Log("m" + i);
        }
        Assert.Equal(10, Sender.loggeds.Count);
        Assert.EndsWith("]m9\n", Sender.loggeds[9]);
        Sender.loggeds.Add("eleventh");

        // Post answers one request on a background task with ok and returns the url-encoded form
        // body as name/value pairs; the task is started before the sender posts, so a listener is
        // already waiting.
        Dictionary<string, string> Post(string extra)
        {
            Task<string> body = Task.Run(() =>
            {
                HttpListenerContext c = listener.GetContext();
                using (c.Response)
                {
                    c.Response.OutputStream.Write("ok"u8);
                    return new StreamReader(c.Request.InputStream).ReadToEnd();
                }
            });
            Logs.Clear();
            Sender.PostDeviceInfoAndLogTailToSheet(extra);
            return body.Result.Split('&').Select(p => p.Split('=').Select(WebUtility.UrlDecode).ToArray()).ToDictionary(p => p[0], p => p[1]);
        }

        Dictionary<string, string> form = Post("extra");
        // The first field holds model and device name on two lines; the second is DeviceInfo as
        // JSON, each of whose fields must equal the SystemInfo property of the same name.
        Assert.Equal(SystemInfo.deviceModel + "\n" + SystemInfo.deviceName, form["entry.442162068"]);
        Assert.Contains("\"deviceType\": \"Desktop\"", form["entry.461431095"]);
        DeviceInfo info = JsonConvert.DeserializeObject<DeviceInfo>(form["entry.461431095"]);
        foreach (var f in typeof(DeviceInfo).GetFields())
        {
            Assert.Equal(typeof(SystemInfo).GetProperty(f.Name).GetValue(null), f.GetValue(info));
        }
        // One Systeminfodump log line is expected per DeviceInfo field, plus two more.
        Assert.Equal(typeof(DeviceInfo).GetFields().Length + 2, Logs.Count(l => l.StartsWith("[ASLOG] Systeminfodump")));
        Assert.EndsWith("DrarenixImportantLog:WaitForWWW: DONE ok", Logs.Last());
        IEnumerable<string> head = Sender.loggeds.Take(10);
        string start = string.Concat(head.Select(l => l + "\n")) + "END OF START LOG INCLUDE usedCharCount:";
        // The tail is the extra text, the ten start lines each with a newline, the marker and a
        // count of their total length plus 5 (the length of "extra"), then the later lines such as
        // eleventh.
        Assert.Equal("extra\n" + start + (5 + head.Sum(l => l.Length)) + "\neleventh\n", form["entry.1659179197"]);

        // Seven 4001-character lines follow; with an empty extra the count is just the head
        // length, and the expected body has HITLIMIT then only six x lines and no eleventh, so the
        // tail keeps the newest lines that fit.
        string x = new string('x', 4000) + "\n";
        Sender.loggeds.AddRange(Enumerable.Repeat(x.Trim(), 7));
        Assert.Equal(start + head.Sum(l => l.Length) + "\nHITLIMIT\n" + string.Concat(Enumerable.Repeat(x, 6)), Post("")["entry.1659179197"]);
    }
}
