/*
 * Float min/max helpers over four values or any number of values.
 */
using UnityEngine;

public static class MathfUtils
{
    public static float Max(float a, float b, float c, float d)
    {
        return Mathf.Max(a, Mathf.Max(b, Mathf.Max(c, d)));
    }

    public static float Min(float a, float b, float c, float d)
    {
        return Mathf.Min(a, Mathf.Min(b, Mathf.Min(c, d)));
    }

    /// <summary>
    /// An empty array returns float.MinValue. NaN entries never pass the comparison, so they are
    /// skipped.
    /// </summary>
    public static float Max(params float[] values)
    {
        var max = float.MinValue;
        for (var i = 0; i < values.Length; i++)
        {
            if (values[i] > max)
                max = values[i];
        }
        return max;
    }

    /// <summary>
    /// An empty array returns float.MaxValue, and NaN entries are skipped in the same way.
    /// </summary>
    public static float Min(params float[] values)
    {
        var min = float.MaxValue;
        for (var i = 0; i < values.Length; i++)
        {
            if (values[i] < min)
                min = values[i];
        }
        return min;
    }
}
