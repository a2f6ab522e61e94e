/*
 * A ping whose only payload is the inherited target id, which Construct sets on a pooled instance.
 * Serialization adds nothing beyond the base fields.
 */
using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public sealed class TowerPing : BlueprintMessage
    {
		public TowerPing()
		{
		}

		public static TowerPing Construct(ID<IEntity> target)
        {
            var result = ObjectPool<TowerPing>.Allocate();
            result.mTarget = target;
            return result;
        }
		
		public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
			return true;
		}
    }
}
