/*
 * Debug payload naming a spawned unit and its level. The sending side builds it from the two
 * values; the reading constructor and the nested Constructor fill it through the explicit
 * IDataStruct.Serialize. The universal debug blueprint uses that Constructor for the UnitSpawned
 * type.
 */
using Shared.BinarySerializer;
using Shared.Pool;
using Shared.Battle.LogicMessages;

namespace Shared.Battle.DebugBlueprints
{
    public class UnitSpawnedDebugBlueprint : IDataStruct, IDebugDataHandler
    {
        private ID<IEntity> mUnitId;

        private int mLevel;

        /// <summary>
        /// Used on the sending side; the values are stored exactly as given.
        /// </summary>
        public UnitSpawnedDebugBlueprint(ID<IEntity> unitId, int level)
        {
            mUnitId = unitId;
            mLevel = level;
        }

        public UnitSpawnedDebugBlueprint(IBinarySerializer saver)
        {
            ((IDataStruct)this).Serialize(saver);
        }

        bool IDataStruct.Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mUnitId);
            // The level follows the unit id as a full int, and the same order serves reading.
            saver.Add(ref mLevel);

            return true;
        }

        DebugBlueprintType IDebugDataHandler.Type
        {
            // Must match the UnitSpawned key registered for this Constructor.
            get { return DebugBlueprintType.UnitSpawned; }
        }

        public ID<IEntity> UnitId { get { return mUnitId; } }

        public int Level { get { return mLevel; } }

        public class Constructor : AbstractDebugUniversalBlueprintConstructor
        {
            public Constructor() : base()
            {}

            public override IDebugDataHandler Construct(IBinarySerializer saver)
            {
                return new UnitSpawnedDebugBlueprint(saver);
            }
        }
    }
}
