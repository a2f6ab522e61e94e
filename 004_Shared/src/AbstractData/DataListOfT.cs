/*
 * An ordered list of typed entities, each a T or a subclass of it, each held in a ListFieldContent
 * whose FieldId is unique within the list and never reused. Items are addressed by index, which
 * shifts when an earlier item is removed. Readers and the UI append by type id; it must name T or
 * a subclass that TypedDataEntity.Create can make. The type ids offered to the UI are those of
 * such classes in T's assembly, each paired with its class name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AbstractDataSerializerView;
using AbstractDataUIView;

namespace AbstractData
{
    public class DataList<T> : DataEntity, IDataList, IDataListUI where T : TypedDataEntity
    {
        private static List<KeyValuePair<string, string>> mAllowedFieldTypeIds;

        private readonly List<ListFieldContent> mFields = new List<ListFieldContent>();
        private int mNextFieldId;

        public DataList()
        {
        }

        public DataList(IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                Add(item);
            }
        }

        public override DataType Type
        {
            get { return DataType.List; }
        }

        public int Count
        {
            get { return mFields.Count; }
        }

        /// <summary>
        /// A null item is not added; the same item may be added more than once.
        /// </summary>
        public void Add(T item)
        {
            DBG.Diagnostics.Assert(item != null, "DataList.Add: null item");
            if (item != null)
            {
                AddField(item);
            }
        }

        /// <summary>
        /// Index of the first field holding this very item, or -1.
        /// </summary>
        public int Find(T item)
        {
            for (int i = 0; i < mFields.Count; ++i)
            {
                if (ReferenceEquals(mFields[i].Data, item))
                {
                    return i;
                }
            }

            return -1;
        }

        public T GetField(int index)
        {
            return (T)mFields[index].Data;
        }

        public void Remove(int index)
        {
            mFields.RemoveAt(index);
        }

        public void Clear()
        {
            mFields.Clear();
        }

        IEnumerable<AbstractDataSerializerView.IListFieldContent> IDataList.Fields
        {
            get { return mFields; }
        }

        IEnumerable<IListFieldContentUI> IDataListUI.Fields
        {
            get { return mFields; }
        }

        IEnumerable<KeyValuePair<string, string>> IDataListUI.AllowedFieldTypeIds
        {
            get
            {
                if (mAllowedFieldTypeIds == null)
                {
                    mAllowedFieldTypeIds = FindAllowedFieldTypeIds();
                }

                return mAllowedFieldTypeIds;
            }
        }

        AbstractDataSerializerView.IListFieldContent IDataList.TryToAppend(string typeId)
        {
            return TryToAppend(typeId);
        }

        IListFieldContentUI IDataListUI.TryToAppend(string typeId)
        {
            return TryToAppend(typeId);
        }

        bool IDataListUI.TryToRemove(IListFieldContentUI field)
        {
            int index = mFields.IndexOf(field as ListFieldContent);
            if (index < 0)
            {
                return false;
            }

            mFields.RemoveAt(index);
            return true;
        }

        private ListFieldContent TryToAppend(string typeId)
        {
            Type type = TypedDataEntity.FindType(typeId);
            if (type == null || !typeof(T).IsAssignableFrom(type))
            {
                Log.e("Type id '{0}' names no {1} that can be created", typeId, typeof(T).FullName);
                return null;
            }

            return AddField((T)Activator.CreateInstance(type, true));
        }

        private ListFieldContent AddField(T item)
        {
            var field = new ListFieldContent(item);
            field.FieldId = mNextFieldId++;
            mFields.Add(field);
            return field;
        }

        private static List<KeyValuePair<string, string>> FindAllowedFieldTypeIds()
        {
            Type[] types;
            try
            {
                types = typeof(T).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types;
            }

            var ret = new List<KeyValuePair<string, string>>();
            foreach (Type type in types)
            {
                if (type != null && typeof(T).IsAssignableFrom(type) && TypedDataEntity.IsCreatable(type))
                {
                    ret.Add(new KeyValuePair<string, string>(type.FullName, type.Name));
                }
            }

            return ret;
        }
    }
}
