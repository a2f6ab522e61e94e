/*
 * Announces the creation of a dispatch entity. Beyond the id and creation time handled by
 * EntityCreateMessage, it carries an effect resource id and source and destination targets.
 * Construct fills inherited and own fields on a pooled instance. Serialize chains to the base,
 * adds the effect id and then lets each target serialize itself.
 */
using static Shared.Battle.Common;
using Shared.Pool;
using Shared.BinarySerializer;


namespace Shared.Battle.LogicMessages
{
    public class DispatchCreateMessage : EntityCreateMessage, IDispatchDataProviderStatic
    {
        public DispatchCreateMessage()
        {
        }

        public static DispatchCreateMessage Construct(ID<IEntity> id, Time creationTime, ResourceID effectId, UniversalTarget from, UniversalTarget to)
        {
            DispatchCreateMessage result = ObjectPool<DispatchCreateMessage>.Allocate();
            result.mId = id;
            result.mCreateionTime = creationTime;
            result.mEffectId = effectId;
            result.mFrom = from;
            result.mTo = to;
            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            // The base writes id then creation time, so the effect id and targets always follow
            // them.
            base.Serialize(saver);
            saver.Add(ref mEffectId);

            // From is always handled before To; swapping these two calls would exchange the
            // targets on the reading side.
            mFrom.Serialize(saver);
            mTo.Serialize(saver);

            return true;
        }

        public ResourceID EffectId
        {
            get { return mEffectId; }
        }

        public UniversalTarget From
        {
            get { return mFrom; }
        }

        public UniversalTarget To
        {
            get { return mTo; }
        }

        private ResourceID mEffectId;
        private UniversalTarget mFrom;
        private UniversalTarget mTo;
    }
}
