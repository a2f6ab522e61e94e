/*
 * Reuses UnityAssetValue's "path;guid" storage and comparison, differing only by reporting
 * ValueType.UnityTexture.
 */
using UnityEngine;

namespace AbstractData
{
    public class UnityTextureValue : UnityAssetValue
    {
        public UnityTextureValue()
        {
        }

        public UnityTextureValue(UnityAssetRef value) : base(value)
        {
        }

        public override ValueType ValueType
        {
            get
            {
                return ValueType.UnityTexture;
            }
        }
    }
}
