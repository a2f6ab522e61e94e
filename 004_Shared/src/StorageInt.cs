/*
 * Storage item holding a 32-bit integer, written as invariant-culture decimal text such as "-42"
 * in an <int> element.
 */
using System.Globalization;

//! целое число
public class StorageInt : StorageValue<int>
{
    public const string StorageTag = "int";

    public StorageInt(string name, int value)
        : base(name, eStags.eSTAG_INT, value)
    {
    }

    public override string Datatag()
    {
        return StorageTag;
    }

    public override string asString()
    {
        return mValue.ToString(CultureInfo.InvariantCulture);
    }

    protected override bool IsEqualValues(int Val1, int Val2)
    {
        return Val1 == Val2;
    }

    public override StorageItem Clone()
    {
        return new StorageInt(mName, mValue);
    }

    protected override int FromString(string val)
    {
        // Leading and trailing spaces are allowed; anything else that is not an integer throws
        // FormatException.
        return int.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }
}
