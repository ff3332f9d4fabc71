/*
 * Runs the game from the command line: it checks the start scene, boots the world through Scenes,
 * then advances the engine in 0.1-second steps paced to wall-clock time. Before each step it feeds
 * the debug console the lines that a reader thread has queued from standard input. At the end it
 * prints the GUI labels, the shown menu views, the loaded scenes and the session state, then quits
 * the engine.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TalvaTix;
using TalvaTix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game: `[scene] [seconds]` (default MAIN_MENU 5), data in ./run-data (or MENDEL_DATA).
/// Lines typed on standard input go to the DebugConsole. Runs in real time, then prints what is on screen.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MAIN_MENU";
        // Parsed with the invariant culture, so "2.5" means two and a half seconds on any locale;
        // a malformed value throws before anything boots.
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 5f;
        // Rejects unknown names (index -1) and the first three support scenes; for example,
        // UI_SCENE has index 1 and exits with code 1.
        if (Array.IndexOf(Scenes.Names, scene) < 3)
        {
            Console.Error.WriteLine("Start scene: " + string.Join(", ", Scenes.Names.Skip(3)));
            Environment.Exit(1);
        }
        var lines = new ConcurrentQueue<string>();
        // ReadLine blocks, so reading runs on its own background thread, which does not keep the
        // process alive.
        new Thread(() =>
        {
            for (string line; (line = Console.In.ReadLine()) != null;)
            {
                lines.Enqueue(line);
            }
        }) { IsBackground = true }.Start();

        Scenes.Boot(Path.GetFullPath(Environment.GetEnvironmentVariable("MENDEL_DATA") ?? "run-data"));
        Scenes.Start(scene);
        Stopwatch clock = Stopwatch.StartNew();
        // With 5 seconds this makes 50 steps, t = 0.1 to 5.0; the 1e-4 slack keeps the last step
        // despite float rounding, and 0 seconds makes none.
        for (float t = 0.1f; t <= seconds + 1e-4f; t += 0.1f)
        {
            while (lines.TryDequeue(out string line))
            {
                MendelTools.DebugConsole.Run(line);
            }
            EngineHost.RunSeconds(0.1f);
            // Waits until t seconds of real time have passed; a late step gets no sleep, so the
            // run never stalls to catch up.
            Thread.Sleep(Math.Max(0, (int)(t * 1000 - clock.ElapsedMilliseconds)));
        }

        Console.WriteLine("--- On screen ---");
        EngineHost.GuiLabels.ForEach(label => Console.WriteLine("GUI: " + label));
        var views = UnityEngine.Object.FindObjectsOfType<MenuView>().Where(v => !(v is AnimatedMenuView) || ((AnimatedMenuView)v).Visible).Select(v => v.name).ToList();
        if (MendelTools.LoadingScreen != null && MendelTools.LoadingScreen.gameObject.activeInHierarchy)
        {
            views.Add(MendelTools.LoadingScreen.name);
        }
        Console.WriteLine("Views: " + (views.Count > 0 ? string.Join(", ", views) : "none"));
        var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name);
        Console.WriteLine("Scenes: " + string.Join(", ", scenes) + " (active " + SceneManager.GetActiveScene().name + ")");
        Console.WriteLine("PlaySession: " + MendelTools.PlaySession.CurrentState
            + ", initialized: " + (GameInstance.Current != null && GameInstance.Current.Initialized) + ", time scale: " + Time.timeScale);
        EngineHost.Quit();
    }
}
