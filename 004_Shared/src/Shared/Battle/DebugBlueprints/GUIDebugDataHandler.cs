/*
 * Debug payload holding an array of arbitrary serializable data structs. On the sending side it is
 * built from a list; on the receiving side the nested Constructor builds it straight from a
 * serializer when the universal debug blueprint sees the GUI type.
 */
using Shared.BinarySerializer;
using System.Collections.Generic;
using Shared.Pool;

namespace Shared.Battle.DebugBlueprints
{
    public class GUIDebugDataHandler : IDataStruct, IDebugDataHandler
    {
        private IDataStruct [] mData;

        public GUIDebugDataHandler(List<IDataStruct> data)
        {
            // ToArray copies the list, so later changes to the list do not reach the message.
            mData = data.ToArray();
        }

        /// <summary>
        /// The reading constructor fills mData by calling the same explicit IDataStruct.Serialize
        /// used for writing, which is why the cast is needed.
        /// </summary>
        public GUIDebugDataHandler(IBinarySerializer saver)
        {
            ((IDataStruct)this).Serialize(saver);
        }

        bool IDataStruct.Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mData);
            return true;
        }

        DebugBlueprintType IDebugDataHandler.Type
        {
            get { return DebugBlueprintType.GUI; }
        }

        public IDataStruct[] Data { get { return mData; } }

        public class Constructor : AbstractDebugUniversalBlueprintConstructor
        {
            public Constructor() : base()
            {}

            /// <summary>
            /// Registered under the GUI type, the same tag the Type property reports.
            /// </summary>
            public override IDebugDataHandler Construct(IBinarySerializer saver)
            {
                return new GUIDebugDataHandler(saver);
            }
        }
    }
}
