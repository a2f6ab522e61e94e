/*
 * Debug payload carrying a unit id and four DPS maxima: short and long, outgoing and incoming. The
 * sending side copies the values out of a HeroDps object and then calls AfterSerialize on it. The
 * receiving side is built by the nested Constructor, which reads the same five fields in the same
 * order through the explicit IDataStruct.Serialize.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.DebugBlueprints
{
    public class HeroDPSDebugBlueprint : IDataStruct, IDebugDataHandler
    {
        private ID<IEntity> mUnitId;

        private float mMaxShortOutgoingDps;

        private float mMaxLongOutgoingDps;

        private float mMaxShortIncomingDps;

        private float mMaxLongIncomingDps;

        public HeroDPSDebugBlueprint(ID<IEntity> unitId, Trusted.HeroDps dps)
        {
            mUnitId = unitId;
            mMaxShortOutgoingDps = dps.MaxShortOutgoingDps;
            mMaxLongOutgoingDps = dps.MaxLongOutgoingDps;
            mMaxShortIncomingDps = dps.MaxShortIncomingDps;
            mMaxLongIncomingDps = dps.MaxLongIncomingDps;
            // AfterSerialize runs on the source as soon as its four values are copied, not when
            // this payload is later written.
            dps.AfterSerialize();
        }

        /// <summary>
        /// The reading constructor needs the cast because Serialize is an explicit interface
        /// implementation.
        /// </summary>
        public HeroDPSDebugBlueprint(IBinarySerializer saver)
        {
            ((IDataStruct)this).Serialize(saver);
        }

        bool IDataStruct.Serialize(IBinarySerializer saver)
        {
            // Field order is the wire layout: unit id, then short and long outgoing, then short
            // and long incoming.
            saver.Add(ref mUnitId);
            saver.Add(ref mMaxShortOutgoingDps);
            saver.Add(ref mMaxLongOutgoingDps);
            saver.Add(ref mMaxShortIncomingDps);
            saver.Add(ref mMaxLongIncomingDps);
            return true;
        }

        DebugBlueprintType IDebugDataHandler.Type
        {
            // Must equal the key this type's Constructor is registered under, or the reader would
            // pick another factory.
            get { return DebugBlueprintType.HeroDps; }
        }

        public ID<IEntity> UnitId { get { return mUnitId; } }

        public float MaxShortOutgoingDps { get { return mMaxShortOutgoingDps; } }

        public float MaxLongOutgoingDps { get { return mMaxLongOutgoingDps; } }

        public float MaxShortIncomingDps { get { return mMaxShortIncomingDps; } }

        public float MaxLongIncomingDps { get { return mMaxLongIncomingDps; } }

        public class Constructor : AbstractDebugUniversalBlueprintConstructor
        {
            public Constructor() : base()
            {}

            public override IDebugDataHandler Construct(IBinarySerializer saver)
            {
                return new HeroDPSDebugBlueprint(saver);
            }
        }
    }
}
