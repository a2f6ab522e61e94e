/*
 * A signal message with no fields of its own for starting minion spawning. Construct only draws an
 * instance from the pool.
 */
using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public class StartSpawnMinions : BlueprintMessage
    {
        

		public static StartSpawnMinions Construct()
        {
            var result = ObjectPool<StartSpawnMinions>.Allocate();

            return result;
        }
        public StartSpawnMinions()
        {
        }

        /// <summary>
        /// Overridden only to call the base, so nothing is added to the base fields.
        /// </summary>
        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);

            return true;
        }
    }
}
