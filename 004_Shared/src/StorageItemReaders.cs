/*
 * Reads stored items into typed values and writes lists or dictionaries of serializable objects
 * into nested storage folders. A reader's read method passes an item's non-empty text to the
 * subclass setValue, which parses it and keeps the result in its value property. Each save helper
 * creates one folder under the parent, then one child folder per non-null entry, and each entry
 * serializes itself into its own child.
 */
using System;
using System.Collections.Generic;

//! Ридер из StorageItem базового
public abstract class StorageItemReaderBase
{
    //! передается строка, полученная из StoraegItem.asString() в потомке без доп. обработки выдаст ошибку
    public abstract void    setValue(string s);

    //! прочесть значение из предмета хранилища
    public bool read(StorageItem item)
    {
        // Same as the two-argument read with no warning logged on failure.
        return read(item, false);
    }

    //!        warning, если (мы не смогли получить значение из item && check)
    public bool read(StorageItem item, bool check)
    {
        // A null item, or one whose text is empty, counts as a failed read, and value keeps
        // whatever it held before.
        if (item != null)
        {
            string s = item.asString();
            if (!string.IsNullOrEmpty(s))
            {
                // Parse errors thrown by setValue propagate out of read instead of becoming a
                // false result.
                setValue(s);
                return true;
            }
        }
        if (check)
            StorageReaders.warningFailedToRead(this, item);
        return false;
    }
}

//! Читалка из строки для uint
public class StorageItemReaderUInt32 : StorageItemReaderBase
{
    public uint value { get; private set; }
    override public void    setValue(string s)
    {
        // Convert.ToUInt32 throws on text such as "-1" or "abc"; "42" gives 42.
        value = System.Convert.ToUInt32(s);
    }
}

//! Читалка из строки для общего числа
public class StorageItemReaderInt32 : StorageItemReaderBase
{
    public int value { get; private set; }
    override public void    setValue(string s)
    {
        value = System.Convert.ToInt32(s);
    }
}

//! Читалка из строки для строки
public class StorageItemReaderString : StorageItemReaderBase
{
    public string value { get; private set; }
    override public void    setValue(string s)
    {
        value = s;
    }
}

//! Еще одна попытка как-то сериализовать массив
public static class InfoListLoader<T> 
    where T : ISerializable, new()
{
    //! сохранить массив
    public static StorageFolder Save(List<T> list, string folderName, string itemFolderName, StorageFolder to)
    {
        // When there is nothing to save, nothing is added to the parent and null is returned, so
        // callers must handle a null folder.
        if (to == null || list == null || list.Count == 0)
            return null;

        StorageFolder folder = new StorageFolder(folderName);
        // The folder is attached to the parent before its children are filled.
        to.AddItem(folder);

        foreach (var item in list)
        {
            // Null entries are skipped, so a list of three items with one null yields two child
            // folders.
            if (item == null)
                continue;

            StorageFolder itemFolder = new StorageFolder(itemFolderName);
            folder.AddItem(itemFolder);
            item.Serialize(itemFolder);
        }

        return folder;
    }
}

//! Еще одна попытка как-то сериализовать словарь
public static class InfoDictionaryLoader<T>
    where T : ISerializable, IUid, new()
{
    //! сохранить словарь
    public static StorageFolder Save(Dictionary<uint, T> dict, string folderName, string itemFolderName, StorageFolder to)
    {
        if (to == null || dict == null || dict.Count == 0)
            return null;

        StorageFolder folder = new StorageFolder(folderName);
        to.AddItem(folder);

        // Only values are written, since keys are not stored by this loop, and entries follow
        // dictionary enumeration order.
        foreach (var item in dict)
        {
            if (item.Value == null)
                continue;

            StorageFolder itemFolder = new StorageFolder(itemFolderName);
            folder.AddItem(itemFolder);
            item.Value.Serialize(itemFolder);
        }

        return folder;
    }
}
