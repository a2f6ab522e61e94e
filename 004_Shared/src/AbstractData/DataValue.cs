/*
 * A single typed value. It holds its data, converts it to and from a string, and raises
 * TypedValueChanged (with the new data) and ValueChanged (with itself) when the data changes.
 * TrySetData, and so Deserialze, first asks the optional verifier. Assigning Data directly skips
 * the verifier. Setting a value equal to the current one (by IsEqualTo) changes nothing, raises
 * nothing and counts as success.
 */
using System;
using AbstractDataSerializerView;
using AbstractDataUIView;

namespace AbstractData
{
    public abstract class DataValue<T> : DataEntity, IDataValue, IDataValueUI<T>
    {
        private T mData;
        private Func<DataValue<T>, T, bool> mVerifier;

        protected DataValue()
        {
        }

        protected DataValue(T value)
        {
            mData = value;
        }

        public event Action<T> TypedValueChanged;
        public event Action<IDataValueUI> ValueChanged;

        public override DataType Type
        {
            get { return DataType.Value; }
        }

        public abstract ValueType ValueType { get; }

        public T Data
        {
            get { return mData; }
            set
            {
                if (!IsEqualTo(value))
                {
                    Change(value);
                }
            }
        }

        /// <summary>
        /// Returns false only when the verifier rejects the new data; the data then stays as it was.
        /// </summary>
        public bool TrySetData(T data)
        {
            if (IsEqualTo(data))
            {
                return true;
            }

            if (mVerifier != null && !mVerifier(this, data))
            {
                return false;
            }

            Change(data);
            return true;
        }

        /// <summary>
        /// One verifier at most: a new one replaces the old, null removes it. It gets this value and
        /// the proposed data, and returns whether to accept the data.
        /// </summary>
        public virtual void SetDataVerifier(Func<DataValue<T>, T, bool> verifier)
        {
            mVerifier = verifier;
        }

        public abstract string Serialize();

        public abstract bool Deserialze(string data);

        protected abstract bool IsEqualTo(T data);

        public IDataValueUI<TData> AsTypedValue<TData>()
        {
            return this as IDataValueUI<TData>;
        }

        public IEnumValueUI AsEnum()
        {
            return this as IEnumValueUI;
        }

        private void Change(T data)
        {
            mData = data;

            if (TypedValueChanged != null)
            {
                TypedValueChanged(data);
            }

            if (ValueChanged != null)
            {
                ValueChanged(this);
            }
        }
    }
}
