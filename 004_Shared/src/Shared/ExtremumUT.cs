/*
 * A test subclass of the history type that tracks the largest int over the last second, using a
 * clock the test moves by hand.
 */
using System;

namespace Shared
{
  public class ExtremumUT : ExtremumHistory<int>
  {
    /// <summary>
    /// Backs Now, so the test sets the time instead of reading the system clock.
    /// </summary>
    private DateTime mNow;

    public ExtremumUT(TimeSpan period)
      : base(period)
    {
    }

    protected override void SetToMinValue(out int value)
    {
      value = int.MinValue;
    }

    /// <summary>
    /// An ascending comparison with int.MinValue as the floor, which together make the tracked
    /// extremum a maximum.
    /// </summary>
    protected override int Compare(int d1, int d2)
    {
      return d1.CompareTo(d2);
    }

    protected override DateTime Now
    {
      get { return mNow; }
    }

    [UT.UT("Extremum List")]
    private static void UT(UT.IUTest test)
    {
      ExtremumUT extremum = new ExtremumUT(new TimeSpan(0, 0, 1));
      
      int ms = 0;
      extremum.mNow = default(DateTime);

      var checker = new System.Collections.Generic.Queue<System.Collections.Generic.KeyValuePair<int, int>>();

      checker.Enqueue(new System.Collections.Generic.KeyValuePair<int, int>(ms, 123));
      extremum.Push(123);
      var r = new Random();
      // Runs 100,000 steps, each moving time forward 0 to 9 ms and pushing a value from 0 to 999.
      // A step of 0 ms gives equal timestamps.
      for (int i = 0; i < 10000 * 10; ++i)
      {
        int dMs = r.Next(10);
        ms += dMs;
        extremum.mNow = extremum.mNow.AddMilliseconds(dMs);
        
        int v = r.Next(1000);

        extremum.Push(v);

        checker.Enqueue(new System.Collections.Generic.KeyValuePair<int, int>(ms, v));
        // The reference model drops samples more than 1000 ms older than now, so a sample exactly
        // 1000 ms old stays in the window.
        for (; checker.Count > 0 && ms - checker.Peek().Key > 1000; )
          checker.Dequeue();

        int maxV = int.MinValue;
        foreach (var item in checker)
        {
          maxV = Math.Max(maxV, item.Value);
        }

        test.Equal(maxV, extremum.Extremum);
      }
    }
  }
}
