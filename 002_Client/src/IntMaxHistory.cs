/*
 * Max-tracking history over ints: natural ordering, with int.MinValue as a start value any sample
 * can beat.
 */
using System;

public class IntMaxHistory : ExtremumHistory<int>
{
    public IntMaxHistory(TimeSpan period) : base(period)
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


}
