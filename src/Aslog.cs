using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Interval timing log: start a labelled timer, log the time since the last lap after each step,
/// stop with the total.
/// </summary>
public static class Aslog
{
    private static Stopwatch stopwatch;
    private static string timerLabel;
    private static double lastLap;

    public static void StartIntervalTimer(string label)
    {
        timerLabel = label;
        lastLap = 0;
        stopwatch = Stopwatch.StartNew();
        Debug.Log("[ASLOG] " + timerLabel + " started");
    }

    public static void TimerInterval(string label)
    {
        double now = stopwatch.Elapsed.TotalMilliseconds;
        Debug.Log("[ASLOG] " + timerLabel + " " + label + ": " + (now - lastLap).ToString("0.000") + " ms");
        lastLap = now;
    }

    public static void StopIntervalTimer()
    {
        stopwatch.Stop();
        Debug.Log("[ASLOG] " + timerLabel + " stopped, total " + stopwatch.Elapsed.TotalMilliseconds.ToString("0.000") + " ms");
    }
}
