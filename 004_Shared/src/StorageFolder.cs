/*
 * Storage item that holds other items, folders included, in insertion order; names may repeat.
 * GetFolder and the GetItemAs* readers look up the first item with the given name. A reader turns
 * the item's text into the asked type with the invariant culture, so any item type can be read as
 * any other whose text parses ("3" in a string item reads as int 3). A missing item reads as the
 * type's default (0, false, a null string) or as the default passed in, and the number and bool
 * readers treat an empty text as missing too; text that does not parse throws FormatException.
 */
using System.Globalization;

//! папка
public class StorageFolder : StorageItem
{
    public const string StorageTag = "folder";

    private readonly FolderItems mItems;

    public StorageFolder()
        : this(null)
    {
    }

    public StorageFolder(string name)
        : this(name, new FolderItems())
    {
    }

    private StorageFolder(string name, FolderItems items)
        : base(name, eStags.eSTAG_FOLDER)
    {
        mItems = items;
    }

    public FolderItems Items
    {
        get
        {
            return mItems;
        }
    }

    public void AddItem(StorageItem item)
    {
        // Appends without the unique-name check: a folder may hold many "vertex" folders.
        mItems.AddItem(item, false);
    }

    //! первая вложенная папка с таким именем, или null
    public StorageFolder GetFolder(string name)
    {
        return (StorageFolder)mItems.GetItemByType(name, eStags.eSTAG_FOLDER);
    }

    public string GetItemAsString(string name)
    {
        return GetItemAsString(name, null);
    }

    public string GetItemAsString(string name, string defValue)
    {
        // An item that exists is returned as its text, even when that text is empty.
        StorageItem item = mItems.GetItem(name);
        return item == null ? defValue : item.asString();
    }

    public int GetItemAsInt(string name)
    {
        string text = GetValueText(name);
        return text == null ? 0 : int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public byte GetItemAsByte(string name)
    {
        string text = GetValueText(name);
        return text == null ? (byte)0 : byte.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public float GetItemAsFloat(string name)
    {
        string text = GetValueText(name);
        return text == null ? 0f : float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    public bool GetItemAsBool(string name)
    {
        // Accepts "true" or "false" in any casing, or an integer where any non-zero value is
        // true, so both <str name="IsDaily">True</str> and <int name="IsDaily">1</int> work.
        string text = GetValueText(name);
        if (text == null)
        {
            return false;
        }
        bool flag;
        if (bool.TryParse(text, out flag))
        {
            return flag;
        }
        return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture) != 0;
    }

    public override string Datatag()
    {
        return StorageTag;
    }

    public override string asString()
    {
        // A folder has no text of its own, so StorageItemReaderBase.read fails on it.
        return string.Empty;
    }

    public override StorageItem Clone()
    {
        return new StorageFolder(mName, mItems.Clone());
    }

    public override bool Equals(StorageItem other)
    {
        // Deep comparison: the same name, then the same items pairwise in the same order.
        StorageFolder folder = other as StorageFolder;
        return folder != null && base.Equals(other) && mItems.Equals(folder.mItems);
    }

    private string GetValueText(string name)
    {
        // Null for a missing item or an empty text, so the typed readers fall back to defaults.
        StorageItem item = mItems.GetItem(name);
        if (item == null)
        {
            return null;
        }
        string text = item.asString();
        return text.Length == 0 ? null : text;
    }
}
