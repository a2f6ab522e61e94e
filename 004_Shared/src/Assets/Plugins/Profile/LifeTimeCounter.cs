/*
 * Measures named scopes for profiling. A LifeTimeCounter created at the start of a using block
 * notes the time on one process-wide stopwatch, and Dispose appends the name, that start time and
 * the scope's own elapsed time to a static list. FixMagicMoment appends a named point on the same
 * stopwatch, so both lists share one time base. The lists are static, unlocked and only ever
 * appended to here, and the properties hand out the live lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Assets.Plugins.Profile
{
    public sealed class LifeTimeCounter : IDisposable
    {
        private readonly TimeSpan started;
        private readonly string counterName;
        private readonly Stopwatch timer;

        private static readonly Stopwatch GlobalTimer = Stopwatch.StartNew();
        private static readonly List<KeyValuePair<string, StartStop>> counters = new List<KeyValuePair<string, StartStop>>(256);
        private static readonly List<KeyValuePair<string, TimeSpan>> magicMoments = new List<KeyValuePair<string, TimeSpan>>(256);

        public static List<KeyValuePair<string, StartStop>> Counters
        {
            get
            {
                return counters;
            }
        }

        public static List<KeyValuePair<string, TimeSpan>> MagicMoments
        {
            get
            {
                return magicMoments;
            }
        }

        public LifeTimeCounter(string counterName)
        {
            this.counterName = counterName;
            // This is an offset since GlobalTimer started, not a wall-clock time.
            this.started = GlobalTimer.Elapsed;
            this.timer = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            // Each call appends, so disposing one counter twice records it twice.
            counters.Add(new KeyValuePair<string, StartStop>(counterName, new StartStop(this.started, this.timer.Elapsed)));
        }

        public static void FixMagicMoment(string name)
        {
            magicMoments.Add(new KeyValuePair<string, TimeSpan>(name, GlobalTimer.Elapsed));
        }

        public struct StartStop
        {
            private readonly TimeSpan started;
            private readonly TimeSpan elapsed;

            public StartStop(TimeSpan started, TimeSpan elapsed)
            {
                this.started = started;
                this.elapsed = elapsed;
            }

            public TimeSpan Started
            {
                get
                {
                    return started;
                }
            }

            public TimeSpan Elapsed
            {
                get
                {
                    return elapsed;
                }
            }
        }
    }
}
