/*
 * Wraps a debug data handler in a blueprint message so several kinds of debug payload share one
 * message type. Writing sends the base fields, the handler's type as an int, and then the
 * handler's own fields. Reading takes the type first and uses it to pick a factory from a table
 * every instance builds in its constructor. That factory then reads the handler.
 */
using Shared.BinarySerializer;
using System.Collections.Generic;
using Shared.Pool;
using Shared.Battle.LogicMessages;

namespace Shared.Battle.DebugBlueprints
{
    public sealed class DebugUniversalBlueprint : BlueprintMessage
    {
        private IDebugDataHandler mHandler;
        private Dictionary<DebugBlueprintType, AbstractDebugUniversalBlueprintConstructor> mConstructors;

        public DebugUniversalBlueprint()
        {
            // The type-to-factory table is built per instance here, so it exists before any read.
            InitConstructors();
        }

        public DebugBlueprintType Type { get; private set; }

        public IDebugDataHandler SafeHandler
        {
            get { return mHandler; }
        }

        public static DebugUniversalBlueprint Construct(IDebugDataHandler handler)
        {
            DebugUniversalBlueprint result = ObjectPool<DebugUniversalBlueprint>.Allocate();
            // The type comes from the handler itself, so the tag written later matches the payload
            // that follows it.
            result.Type = handler.Type;
            result.mHandler = handler;

            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);

            int tmpType = (int)Type;
            saver.Add(ref tmpType);
            // On read, this assigns the decoded type, which SerializeDataHandler uses to select a
            // factory, so the type must be handled before the handler.
            Type = (DebugBlueprintType)tmpType;
            
            if (saver.isReader())
            {
                SerializeDataHandler(saver);
            }
            else
            {
                // On write, the handler serializes itself, so mHandler must already be set, as
                // Construct does.
                mHandler.Serialize(saver);
            }
            return true;
        }

        private void SerializeDataHandler(IBinarySerializer saver)
        {
            AbstractDebugUniversalBlueprintConstructor constructor = GetDataHandlerConstructor();
            if (constructor == null)
            {
                Log.e("Cant find type constructor for type {0}", Type);
                return;
            }
            mHandler = constructor.Construct(saver);
        }

        private AbstractDebugUniversalBlueprintConstructor GetDataHandlerConstructor()
        {
            AbstractDebugUniversalBlueprintConstructor tmpConstructor;
            // Gives null for any type not registered in InitConstructors.
            if (mConstructors.TryGetValue(Type, out tmpConstructor))
            {
                return tmpConstructor;
            }
            return null;
        }

        private void InitConstructors()
        {
            // Each tag maps to the factory that reads that handler kind. A new kind needs an entry
            // here, matching the tag its Type property reports, or it cannot be read back.
            mConstructors = new Dictionary<DebugBlueprintType, AbstractDebugUniversalBlueprintConstructor>
            {
                {DebugBlueprintType.UnitSpawned, new UnitSpawnedDebugBlueprint.Constructor()},
                {DebugBlueprintType.UnitKilled, new UnitKilledDebugBlueprint.Constructor()},
                {DebugBlueprintType.HeroDps, new HeroDPSDebugBlueprint.Constructor()},
                {DebugBlueprintType.GUI, new GUIDebugDataHandler.Constructor()},
            };
        }
    }
}
