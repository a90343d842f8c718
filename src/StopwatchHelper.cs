/*
 * Times a span of code with one shared Stopwatch: StartStopwatch replaces and starts it, and
 * StopStopwatch stops it and logs the elapsed time, if running.
 */
using System.Diagnostics;
using UnityEngine;

public static class StopwatchHelper
{
    private static Stopwatch stopwatch;

    public static void StartStopwatch()
    {
        stopwatch = new Stopwatch();
        stopwatch.Start();
    }

    public static void StopStopwatch()
    {
        if (stopwatch == null)
            return;

        if (stopwatch.IsRunning)
        {
            stopwatch.Stop();
            UnityEngine.Debug.Log("STOPWATCH: " + stopwatch.Elapsed);
        }
    }
}
