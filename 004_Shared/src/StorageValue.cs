/*
 * Base of the storage items that hold one value of type T. A subclass gives its type tag, its XML
 * element name, how the value turns into text (asString) and back (FromString), and how two values
 * compare (IsEqualValues). Two value items are equal when their names, tags and values match.
 */
public abstract class StorageValue<T> : StorageItem
{
    protected T mValue;

    protected StorageValue(eStags type)
        : base(null, type)
    {
    }

    protected StorageValue(eStags type, T value)
        : base(null, type)
    {
        mValue = value;
    }

    protected StorageValue(string name, eStags type, T value)
        : base(name, type)
    {
        mValue = value;
    }

    protected abstract bool IsEqualValues(T Val1, T Val2);

    //! разобрать текст, записанный asString()
    protected abstract T FromString(string val);

    public override bool Equals(StorageItem other)
    {
        StorageValue<T> value = other as StorageValue<T>;
        return value != null && base.Equals(other) && IsEqualValues(mValue, value.mValue);
    }

    internal override void setText(string text)
    {
        mValue = FromString(text);
    }
}
