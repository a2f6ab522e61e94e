/*
 * Times named code sections with one shared stopwatch and keeps per-name statistics over a fixed
 * window of recent calls. Names must first be registered with RegisterCallTime. BeginProfile
 * restarts the stopwatch, and each Measure charges the time since the last Begin or Measure to its
 * name and then restarts it, so consecutive Measure calls time consecutive sections. ToString
 * refreshes every statistic and lists those with a nonzero last time, slowest first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Shared.Battle
{
    public class Profiler
    {
        private Dictionary<String, MethodCallStatistic> mMethodCallStatistics = null;
        private Stopwatch mTimer = new Stopwatch();


        public Profiler()
        {
            mMethodCallStatistics = new Dictionary<String, MethodCallStatistic>();
        }

        public void RegisterCallTime(String canonicalName, int numCalls)
        {
            MethodCallStatistic mcTime;
            // Registering a name twice raises an assertion and keeps the first entry with its
            // original history size.
            if (mMethodCallStatistics.TryGetValue(canonicalName, out mcTime))
            {
                DBG.Diagnostics.Assert(false, "Method {0} already registred", canonicalName);
            }
            else
            {
                mMethodCallStatistics.Add(canonicalName, new MethodCallStatistic(canonicalName, numCalls));
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            var profList = new List<KeyValuePair<string, MethodCallStatistic>>();
            foreach (var p in mMethodCallStatistics)
            {
                p.Value.Refresh();
                // Entries that were never measured or whose last call took 0 ms are left out of
                // the list.
                if (p.Value.LastCallTimeMs > 0)
                    profList.Add(p);
            }
            profList.Sort(
                            (v1, v2) =>
                            {
                                // Sorts by last call time, largest first, treating near-equal
                                // times as equal.
                                if (Math.Abs(v1.Value.LastCallTimeMs - v2.Value.LastCallTimeMs) < double.Epsilon)
                                {
                                    return 0;
                                }
                                else if (v1.Value.LastCallTimeMs > v2.Value.LastCallTimeMs)
                                {
                                    return -1;
                                }
                                else
                                {
                                    return 1;
                                }
                            });
            for (int i = 0; i < profList.Count; ++i)
            {
                sb.AppendLine((i + 1).ToString() + ": " + profList[i].Value);
            }
            profList.Clear();

            // Trim drops the newline that AppendLine left after the last entry.
            return sb.ToString().Trim();
        }

        public void BeginProfile()
        {
            mTimer.Reset();
            mTimer.Start();
        }
        public void EndProfile()
        {
            mTimer.Stop();
        }


        public MethodCallStatistic Measure(String canonicalName)
        {
            MethodCallStatistic mcTime;
            if (mMethodCallStatistics.TryGetValue(canonicalName, out mcTime))
            {
                // ElapsedMilliseconds is a whole number of milliseconds, so a section shorter than
                // 1 ms records 0.
                double time = mcTime.UpdateCallTime(mTimer.ElapsedMilliseconds);
                mTimer.Reset();
                mTimer.Start();
                return mcTime;
            }
            else
            {
                // Unregistered names assert and return null while the stopwatch keeps running, so
                // the next Measure also covers this section.
                DBG.Diagnostics.Assert(false, "Cant find registred profile method {0}", canonicalName);
                return null;
            }
        }

        public class MethodCallStatistic
        {
            private readonly int mHistoryCallsCount;
            /// <summary>
            /// Recent call times, at most mHistoryCallsCount of them.
            /// </summary>
            private List<double> callsTime;

            public MethodCallStatistic(String name, int numCalls)
            {
                Name = name;
                mHistoryCallsCount = numCalls;
                callsTime = new List<double>(numCalls);
                // Max and min start at opposite extremes so the first refresh replaces them with
                // real times.
                MaxExecutionTimeMs = double.MinValue;
                MinExecutionTimeMs = double.MaxValue;
            }

            public String Name { get; protected set; }
            public double MaxExecutionTimeMs { get; protected set; }
            public double MinExecutionTimeMs { get; protected set; }
            public double AvgExecutionTimeMs { get; protected set; }
            public double LastCallTimeMs { get; protected set; }
            public UInt64 CallCount { get; protected set; }

            public override string ToString()
            {
                if (CallCount > 0)
                {
                    return String.Format("{0}: {5:0.###}ms: MaxTime {1:0.###}ms:MinTime {2:0.###}ms:AvgTime {3:0.###}ms:Calls {4}",
                                        Name, MaxExecutionTimeMs, MinExecutionTimeMs, AvgExecutionTimeMs, CallCount, LastCallTimeMs);
                }
                else
                {
                    return String.Format("{0}: - excluded, not called", Name);
                }
            }
            public double UpdateCallTime(double dt)
            {
                // CallCount stops at UInt64.MaxValue instead of wrapping.
                if (CallCount < UInt64.MaxValue)
                {
                    ++CallCount;
                }
                // Once the history is full, each new time overwrites slot CallCount % size. With
                // size 4, calls 1 to 4 fill slots 0 to 3, then calls 5, 6, 7 and 8 overwrite slots
                // 1, 2, 3 and 0.
                if (CallCount > (UInt64)mHistoryCallsCount)
                {
                    callsTime[(int)(CallCount % (UInt64)mHistoryCallsCount)] = dt;
                }
                else
                {
                    callsTime.Add(dt);
                }
                LastCallTimeMs = dt;

                return dt;
            }

            private double updateInternalStat()
            {
                double totalTime = 0;
                for (int i = 0; i < callsTime.Count; ++i)
                {
                    var t = callsTime[i];
                    totalTime += t;
                    // Max and min are never reset, so they keep extremes from earlier refreshes
                    // even after those times leave the history. The average covers only the times
                    // held now.
                    MaxExecutionTimeMs = Math.Max(MaxExecutionTimeMs, t);
                    MinExecutionTimeMs = Math.Min(MinExecutionTimeMs, t);
                }
                if (callsTime.Count > 0)
                {
                    // With no recorded calls, the previous average, initially 0, is returned.
                    AvgExecutionTimeMs = totalTime / callsTime.Count;
                }
                return AvgExecutionTimeMs;
            }

            public void Refresh()
            {
                updateInternalStat();
            }
        }
    }
}
