/*
 * Min-tracking history over ints: Compare is reversed, so the smallest value wins, and
 * int.MaxValue is the start value every sample beats.
 */
using System;

public class IntMinHistory : ExtremumHistory<int>
{
    public IntMinHistory(TimeSpan period) : base(period)
    {
    }

    protected override void SetToMinValue(out int value)
    {
        value = int.MaxValue;
    }

    protected override int Compare(int d1, int d2)
    {
        return d2.CompareTo(d1);
    }


}
