/*
 * Follow-up message carrying only a dispatch entity's id. Serialization comes entirely from
 * EntityIdMessage, and Construct just sets the id on a pooled instance.
 */
using Shared.CommonData;
using Shared.Pool;
using Shared.BinarySerializer;


namespace Shared.Battle.LogicMessages
{
    public sealed class DispatchOnCreateMessage : EntityIdMessage
    {
        public DispatchOnCreateMessage()
        {
        }

        public static DispatchOnCreateMessage Construct(ID<IEntity> id)
        {
            DispatchOnCreateMessage result = ObjectPool<DispatchOnCreateMessage>.Allocate();
            result.mId = id;
            return result;
        }
    }
}
