//! строка текстовая
public class StorageString : StorageValue<string>
{
    public const string StorageTag = "str";
    public StorageString()
        : base(eStags.eSTAG_STR)
    {
    }

    public StorageString(string value)
        : base(eStags.eSTAG_STR, value)
    {
    }

    public StorageString(string name, string value)
        : base(name, eStags.eSTAG_STR, value)
    {
    }

    public override string Datatag()
    {
        return StorageTag;
    }

    public override string asString()
    {
        // A null value reads back as an empty string, which StorageItemReaderBase.read treats as a
        // failed read.
        return mValue == null ? string.Empty : mValue;
    }

    protected override bool IsEqualValues(string Val1, string Val2)
    {
        return Val1 == Val2;
    }

    public override StorageItem Clone()
    {
        return new StorageString(mName, mValue);
    }

    protected override string FromString(string val)
    {
        // The stored text is the value itself, with no parsing.
        return val;
    }
};
