/*
 * Reports ValueType.FolderPath while keeping StringValue's storage, text serialization and
 * equality unchanged.
 */
using UnityEngine;

namespace AbstractData
{
    public class FolderPathValue : StringValue
    {
        public FolderPathValue()
        {
        }

        public override ValueType ValueType
        {
            get
            {
                return ValueType.FolderPath;
            }
        }
    }
}
