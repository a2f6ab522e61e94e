/*
 * A typed entity made of named fields, each holding an entity. The owner's constructor registers
 * each field once, and serializers and the UI follow that order; a field's FieldId is its place in
 * it. A field may be kept out of serialization. OnInitialized runs on a set created fresh rather
 * than read back (see Helper); by default it does nothing.
 */
using System.Collections.Generic;
using AbstractDataSerializerView;
using AbstractDataUIView;

namespace AbstractData
{
    public abstract class DataSet : TypedDataEntity, IDataSet, IDataSetUI
    {
        private readonly List<KeyValuePair<string, SetFieldContent>> mFields = new List<KeyValuePair<string, SetFieldContent>>();
        private readonly Dictionary<string, SetFieldContent> mFieldsById = new Dictionary<string, SetFieldContent>();

        public override DataType Type
        {
            get { return DataType.Set; }
        }

        public virtual void OnInitialized()
        {
        }

        /// <summary>
        /// The id must be non-empty and not yet registered, and data non-null; otherwise the field
        /// is not added and an error is logged.
        /// </summary>
        protected void RegistrateData(string id, DataEntity data, bool isSerializable = true)
        {
            if (string.IsNullOrEmpty(id) || data == null || mFieldsById.ContainsKey(id))
            {
                Log.e("Field '{0}' of {1} not registered: empty id, null data or id taken", id, TypeId);
                return;
            }

            var field = new SetFieldContent(data, isSerializable);
            field.FieldId = mFields.Count;
            mFields.Add(new KeyValuePair<string, SetFieldContent>(id, field));
            mFieldsById.Add(id, field);
        }

        ISetFieldContentUI IDataSetUI.GetField(string id)
        {
            return FindField(id);
        }

        AbstractDataSerializerView.ISetFieldContent IDataSet.GetField(string id)
        {
            return FindField(id);
        }

        IEnumerable<KeyValuePair<string, ISetFieldContentUI>> IDataSetUI.Fields
        {
            get
            {
                foreach (var pair in mFields)
                {
                    yield return new KeyValuePair<string, ISetFieldContentUI>(pair.Key, pair.Value);
                }
            }
        }

        IEnumerable<KeyValuePair<string, AbstractDataSerializerView.ISetFieldContent>> IDataSet.Fields
        {
            get
            {
                foreach (var pair in mFields)
                {
                    yield return new KeyValuePair<string, AbstractDataSerializerView.ISetFieldContent>(pair.Key, pair.Value);
                }
            }
        }

        private SetFieldContent FindField(string id)
        {
            SetFieldContent field;
            if (id != null && mFieldsById.TryGetValue(id, out field))
            {
                return field;
            }

            return null;
        }
    }
}
