/*
 * Debug payload that names a killed unit by id only. One constructor is used when sending; the
 * other reads the id through the explicit IDataStruct.Serialize. The nested Constructor lets the
 * universal debug blueprint create it for the UnitKilled type.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.DebugBlueprints
{
    public class UnitKilledDebugBlueprint : IDataStruct, IDebugDataHandler
    {
        private ID<IEntity> mUnitId;

        public UnitKilledDebugBlueprint(ID<IEntity> unitId)
        {
            mUnitId = unitId;
        }

        public UnitKilledDebugBlueprint(IBinarySerializer saver)
        {
            ((IDataStruct)this).Serialize(saver);
        }

        bool IDataStruct.Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mUnitId);

            return true;
        }

        DebugBlueprintType IDebugDataHandler.Type
        {
            // Must match the UnitKilled key this Constructor is registered under in the universal
            // blueprint's table.
            get { return DebugBlueprintType.UnitKilled; }
        }

        public ID<IEntity> UnitId { get { return mUnitId; } }

        public class Constructor : AbstractDebugUniversalBlueprintConstructor
        {
            public Constructor()
                : base()
            { }

            public override IDebugDataHandler Construct(IBinarySerializer saver)
            {
                return new UnitKilledDebugBlueprint(saver);
            }
        }
    }
}
