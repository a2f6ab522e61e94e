/*
 * Follow-up message carrying only a created unit's id. Serialization is inherited from
 * EntityIdMessage, and Construct just sets the id on a pooled instance.
 */
using Shared.CommonData;
using Shared.Pool;
using Shared.BinarySerializer;

namespace Shared.Battle.LogicMessages
{
    public sealed class UnitOnCreateMessage : EntityIdMessage
    {
        public UnitOnCreateMessage()
        {
        }

        public static UnitOnCreateMessage Construct(ID<IEntity> id)
        {
            UnitOnCreateMessage result = ObjectPool<UnitOnCreateMessage>.Allocate();
            result.mId = id;
            return result;
        }
    }
}
