/*
 * Stores a UnityAssetRef under ValueType.UnityAsset, flattening it to "path;guid" text and
 * rebuilding it by splitting on the semicolon; equality requires both path and guid to match.
 */
using UnityEngine;

namespace AbstractData
{
    public class UnityAssetValue : DataValue<UnityAssetRef>
    {
        public UnityAssetValue()
        {
        }

        public UnityAssetValue(UnityAssetRef value) : base(value)
        {
        }

        public override ValueType ValueType
        {
            get
            {
                return ValueType.UnityAsset;
            }
        }

        public override string Serialize()
        {
            UnityAssetRef data = Data;
            return data.Path + ";" + data.Guid;
        }

        public override bool Deserialze(string data)
        {
            if(data != null)
            {
                string[] infos = data.Split(';');
                // Exactly two parts are required: "a/b.png;123" passes, while a path containing
                // ';' splits into three parts and makes this return false.
                if(infos.Length == 2)
                {
                    UnityAssetRef assetRef = new UnityAssetRef(infos[0], infos[1]);
                    return TrySetData(assetRef);
                }
            }

            return false;
        }

        protected override bool IsEqualTo(UnityAssetRef data)
        {
            UnityAssetRef curData = Data;
            return curData.Path == data.Path && curData.Guid == data.Guid;
        }
    }
}
