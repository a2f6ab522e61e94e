/*
 * Base of every node in a storage tree: a name, which may be null for an unnamed item, and a type
 * tag. Each item also gives its XML element name (Datatag), its value as text (asString), a deep
 * copy of itself (Clone) and a comparison with another item (Equals). Numbers are read and written
 * with the invariant culture, so "1.5" means the same thing on every machine.
 */
using System;
using System.Globalization;

public abstract class StorageItem
{
    protected string mName;
    private readonly eStags mType;

    protected StorageItem(string name, eStags type)
    {
        mName = name;
        mType = type;
    }

    public string Name
    {
        get
        {
            return mName;
        }
    }

    public eStags Type
    {
        get
        {
            return mType;
        }
    }

    //! имя XML-элемента, которым предмет записывается в файл
    public abstract string Datatag();

    //! значение текстом; у папки - пустая строка
    public abstract string asString();

    public int asInt()
    {
        // Parses the text form, so a string item holding "12" reads as 12 too. Text that is not
        // an integer throws FormatException.
        return int.Parse(asString(), NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public abstract StorageItem Clone();

    public virtual bool Equals(StorageItem other)
    {
        // Same name and same type tag; values and folder contents are compared by the
        // subclasses on top of this.
        return other != null && other.mType == mType && other.mName == mName;
    }

    //! задать значение из текста XML-элемента (только для значений, не для папок)
    internal virtual void setText(string text)
    {
        throw new NotSupportedException(Datatag() + " item has no text value");
    }
}
