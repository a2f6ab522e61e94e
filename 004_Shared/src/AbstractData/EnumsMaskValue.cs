/*
 * Keeps a TEnum as an IntValue whose stored int is a mask. By default each enum value v is stored
 * as bit 1 << v, while in flags mode the enum's int is stored unchanged. Writes go through
 * TrySetData, and the verifier set in the constructor converts each proposed int back into TEnum
 * and keeps it in mValue. Options and Values give the UI parallel name and mask arrays, and string
 * mode serializes comma-separated enum names instead of the int.
 */
using System;
using AbstractDataUIView;

namespace AbstractData
{
    public class EnumsMaskValue<TEnum> : IntValue, IEnumsMaskValueUI where TEnum : struct
    {
        private readonly Type mEnumType;
        /// <summary>
        /// Both arrays follow the single order that Enum.GetNames and Enum.GetValues share, so
        /// index i of mOptions and mValues describes the same constant.
        /// </summary>
        private readonly string[] mOptions;
        private readonly int[] mValues;

        private TEnum mValue;
        private readonly bool mIsFlags;
        private readonly bool mSerializeAsString;

        public EnumsMaskValue(bool isFlags = false, bool serializeAsString = false)
        {
            mIsFlags = isFlags;
            mSerializeAsString = serializeAsString;
            mEnumType = typeof(TEnum);
            if (!mEnumType.IsEnum)
            {
                throw new ArgumentException("'enumType' is not Enum");
            }

            mOptions = Enum.GetNames(mEnumType);

            Array valsArray = Enum.GetValues(mEnumType);
            mValues = new int[valsArray.Length];
            for (int i = 0; i < valsArray.Length; ++i)
            {
                // Example in default mode: constants with values 0, 1 and 3 give Values of 1, 2
                // and 8.
                mValues[i] = GetValue(valsArray.GetValue(i));
            }

            // This runs before the verifier and the change handler are attached, so this first
            // write leaves mValue at default(TEnum) instead of converting the stored mask back.
            SetData(mValue);
            base.SetDataVerifier(DataVerifier);
            {
                // hack
                TypedValueChanged += OnDataChanged;
            }
        }

        /// <summary>
        /// isMask is passed on as isFlags. This SetData runs after the verifier exists, so mValue
        /// is updated by it.
        /// </summary>
        public EnumsMaskValue(TEnum value, bool isMask)
            : this(isMask)
        {
            SetData(value);
        }

        string[] IEnumsMaskValueUI.Options
        {
            get { return mOptions; }
        }

        int[] IEnumsMaskValueUI.Values
        {
            get { return mValues; }
        }

        public override ValueType ValueType
        {
            get { return ValueType.EnumsMask; }
        }

        public TEnum Data
        {
            get { return mValue; }
        }

        public int RawData
        {
            get
            {
                return base.Data;
            }
        }

        public bool SetData(TEnum data)
        {
            return TrySetData(GetValue(data));
        }

        /// <summary>
        /// Convert.ToInt32 throws OverflowException for an enum value outside the int range.
        /// </summary>
        private int GetValue(object data)
        {
            var ret = Convert.ToInt32(data);

            if (!mIsFlags)
            {
                ret = 1 << ret;
            }

            return ret;
        }

        public override bool Deserialze(string data)
        {
            if (!mSerializeAsString) return base.Deserialze(data);

            int val;
            if (!ParseValueAsString(data, out val))
                return false;
            return TrySetData(val);
        }

        /// <summary>
        /// Combines comma-separated names, case-insensitively, by OR, each in the mask form that
        /// SetData stores. An unknown name makes it return false.
        /// </summary>
        public bool ParseValueAsString(string str, out int val)
        {
            val = 0;
            if (string.IsNullOrEmpty(str)) return false;

            string[] vals = str.Split(',');
            Type type = typeof(TEnum);
            foreach (var val_str in vals)
            {
                object enum_val;
                try
                {
                    // A blank entry, such as the one left by a trailing comma, also throws
                    // ArgumentException and ends parsing with false, and val keeps the bits ORed
                    // so far. Example in default mode: "A, b" with A = 0 and B = 2 gives 1 | 4 =
                    // 5.
                    enum_val = Enum.Parse(type, val_str.Trim(), true);
                }
                catch (ArgumentException)
                {
                    enum_val = null;
                }
                if (enum_val == null)
                {
                    Log.e("Can not parse enum value {0} of type {1}", val_str, type.Name);
                    return false;
                }
                val |= GetValue(enum_val);
            }

            return true;
        }

        public override string Serialize()
        {
            if (!mSerializeAsString) return base.Serialize();
            return mValue.ToString();
        }

        /// <summary>
        /// This always throws, so no caller can replace DataVerifier, which is what keeps mValue in
        /// step with the stored int. The constructor installs it through base.SetDataVerifier
        /// instead.
        /// </summary>
        public override void SetDataVerifier(Func<DataValue<int>, int, bool> verifier)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Updates mValue as a side effect of verifying a new int. It logs and returns false only
        /// if that conversion throws.
        /// </summary>
        private bool DataVerifier(DataValue<int> value, int newData)
        {
            try
            {
                OnDataChanged((int)newData);
            }
            catch (Exception ex)
            {
                Log.wtf(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces mValue with the new stored int, so it matches the base value.
        /// </summary>
        private void OnDataChanged(int newData)
        {
            mValue = (TEnum)Enum.ToObject(typeof(TEnum), newData);
        }
    }
}
