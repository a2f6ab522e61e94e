/*
 * Storage item holding a single-precision float, written in a <float> element as the shortest
 * invariant-culture text that reads back to the same bits ("0.1", "1E-05", "NaN", "Infinity").
 */
using System.Globalization;

//! число с плавающей точкой
public class StorageFloat : StorageValue<float>
{
    public const string StorageTag = "float";

    public StorageFloat(string name, float value)
        : base(name, eStags.eSTAG_FLOAT, value)
    {
    }

    public override string Datatag()
    {
        return StorageTag;
    }

    public override string asString()
    {
        return mValue.ToString("R", CultureInfo.InvariantCulture);
    }

    protected override bool IsEqualValues(float Val1, float Val2)
    {
        // float.Equals, unlike ==, treats NaN as equal to NaN, so a NaN survives a
        // save-and-compare round trip.
        return Val1.Equals(Val2);
    }

    public override StorageItem Clone()
    {
        return new StorageFloat(mName, mValue);
    }

    protected override float FromString(string val)
    {
        return float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
