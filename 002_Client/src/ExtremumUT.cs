/*
 * Randomized test of the max history driven by a hand-set clock. A 1 s window receives 100000
 * values from 0 to 999, with the clock advancing 0 to 9 ms per push. After each push, Count and
 * Extremum are checked against a brute-force maximum over a plain reference queue.
 */
using System;
using System.Collections.Generic;
using UT;
using Random = System.Random;

public class ExtremumUT : ExtremumHistory<int>
{
    DateTime mNow;

    public ExtremumUT(TimeSpan period) : base(period)
    {
    }

    protected override void SetToMinValue(out int value)
    {
        value = int.MinValue;
    }

    protected override int Compare(int d1, int d2)
    {
        return d1.CompareTo(d2);
    }

    protected override DateTime Now
    {
        get
        {
            return mNow;
        }
    }

    [UTAttribute("Extremum List")]
    static void UT(IUTest test)
    {
        ExtremumUT et = new ExtremumUT(new TimeSpan(0, 0, 1));

        int now = 0;
        // A default DateTime is the earliest representable time; only differences between
        // timestamps matter here.
        et.mNow = new DateTime();

        Queue<KeyValuePair<int, int>> history = new Queue<KeyValuePair<int, int>>();

        history.Enqueue(new KeyValuePair<int, int>(now, 123));
        et.Push(123);

        Random rnd = new Random();

        for (int i = 0; i < 100000; i++)
        {
            // Zero steps are possible, so several samples can share one timestamp.
            int timeElapsed = rnd.Next(10);
            now = now + timeElapsed;
            et.mNow = et.mNow.AddMilliseconds(timeElapsed);

            int value = rnd.Next(1000);
            et.Push(value);

            history.Enqueue(new KeyValuePair<int, int>(now, value));
            while (history.Count > 0 && now - history.Peek().Key > 1000)
            {
                history.Dequeue();
            }

            test.Equal(history.Count, et.Count);

            int maxExpected = int.MinValue;
            foreach (KeyValuePair<int, int> pair in history)
            {
                maxExpected = Math.Max(maxExpected, pair.Value);
            }

            test.Equal(maxExpected, et.Extremum);
        }
    }
}
