/*
 * List wrappers for storage items. One is a generic list with bounds-checked access and removal by
 * reference; the other is a folder item list that adds lookup, replacement and removal by item
 * name and type. Items keep insertion order, and name lookups scan from the front and act on the
 * first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wraps a List&lt;T&gt; that callers can also reach directly through Items.
/// </summary>
public class ObjectList<T> : System.Collections.IEnumerable where T : class
{
    protected List<T> mItems;

    public ObjectList()
    {
        mItems = new List<T>();
    }
    public ObjectList(int capacity)
    {
        mItems = new List<T>(capacity);
    }

    public List<T> Items
    {
        get
        {
            return mItems;
        }
    }

    public List<T>.Enumerator GetEnumerator()
    {
        // Typed, so "foreach (var item in list)" yields T rather than object.
        return mItems.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return mItems.GetEnumerator();
    }

    public int Count
    {
        get
        {
            return mItems.Count;
        }
    }
    public void Clear()
    {
        mItems.Clear();
    }

    public T GetItem(int index)
    {
        int count = Count;
        if (index < 0 || index >= count)
        {
            // An index out of range gives null instead of throwing.
            return null;
        }
        return mItems[index];
    }

    public int FindItem(T obj)
    {
        int id = 0;
        foreach (T it in mItems)
        {
            // With T limited to classes, == compares references here, so an equal but separate
            // object is not found.
            if (it == obj)
            {
                return id;
            }
            ++id;
        }
        return -1;
    }

    public bool RemoveItem(T obj)
    {
        int id = 0;
        foreach (T it in mItems)
        {
            if (it == obj)
            {
                mItems.RemoveAt(id);
                return true;
            }
            ++id;
        }
        return false;
    }
    public bool RemoveItem(int index)
    {
        int count = Count;
        if (index < 0 || index >= count)
        {
            // Logs and returns false for an index out of range instead of throwing.
            Log.e("Incorrect array index: {0}", index.ToString());
            return false;
        }
        mItems.RemoveAt(index);
        return true;
    }

    public virtual void Add(T obj)
    {
        mItems.Add(obj);
    }
}

public class FolderItems : ObjectList<StorageItem>
{
    public FolderItems()
    {
    }

    public FolderItems Clone()
    {
        // Each item is copied through its own Clone and added without the name check, so duplicate
        // names survive the copy.
        FolderItems dup = new FolderItems();

        for (int i = Count, j = 0; j < i; j++)
        {
            StorageItem it = (StorageItem)mItems[j];
            dup.AddItem(it.Clone(), false);
        }

        return dup;
    }

    public bool AddItem(StorageItem item, bool checkUniqName)
    {
        // When asked, a name already present rejects the item with a logged error and false;
        // otherwise duplicate names are allowed.
        if (checkUniqName)
        {
            int i = Count;
            for (int j = 0; j < i; j++)
            {
                StorageItem it = (StorageItem)mItems[j];
                if (it.Name == item.Name)
                {
                    Log.e("Dublicate item name");
                    return false;
                }
            }
        }
        mItems.Add(item);
        return true;
    }

    public void SetItem(StorageItem item)
    {
        SetItem(item, false);
    }

    public void SetItem(StorageItem item, bool notAdd)
    {
        int i = Count;
        for (int j = 0; j < i; j++)
        {
            StorageItem it = (StorageItem)mItems[j];
            // Replaces the first item with the same name and type in place. With no match, the
            // item is appended unless notAdd is true.
            if (it.Name == item.Name && it.Type == item.Type)
            {
                mItems[j] = item;
                return;
            }
        }
        if (!notAdd)
        {
            mItems.Add(item);
        }
    }

    public StorageItem GetItem(string name)
    {
        int i = Count;
        for (int j = 0; j < i; j++)
        {
            StorageItem it = (StorageItem)mItems[j];
            if (it.Name == name)
            {
                return it;
            }
        }
        return null;
    }

    public StorageItem GetItemByType(string name, eStags type)
    {
        int i = Count;
        for (int j = 0; j < i; j++)
        {
            StorageItem it = (StorageItem)mItems[j];
            if (it.Type == type && it.Name == name)
            {
                return it;
            }
        }
        return null;
    }

    public void RemoveAll()
    {
        mItems.Clear();
    }

    public bool RemoveItem(string name, bool removeAll)
    {
        bool removed = false;
        int count = Count;
        for (int i = 0; i < count; ++i)
        {
            StorageItem it = (StorageItem)mItems[i];
            if (it.Name == name)
            {
                // After a removal, i and count step back so the element shifted into slot i is
                // checked next. With removeAll false, only the first match is removed.
                mItems.RemoveAt(i);
                removed = true;
                if (!removeAll)
                {
                    break;
                }
                --i;
                --count;
            }
        }
        return removed;
    }

    public bool Equals(FolderItems other)
    {
        // Lists are equal only if they have the same length and their items match pairwise in the
        // same order, using StorageItem.Equals.
        int i = Count;
        if (i != other.Count)
        {
            return false;
        }
        else
        {
            for (int j = 0; j < i; ++j)
            {
                StorageItem a = mItems[j];
                StorageItem b = other.mItems[j];

                if (!a.Equals(b))
                {
                    return false;
                }
            }
        }
        return true;
    }
}
