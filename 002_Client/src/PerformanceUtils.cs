/*
 * Runs the given action directly and synchronously, with no timing.
 */
using System.Diagnostics;
using Debug = System.Diagnostics.Debug;

public static class PerformanceUtils
{
    public static void Measure(string method, System.Action action)
    {
        action();
    }
}
