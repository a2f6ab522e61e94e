/*
 * A battle-ending blueprint message with no fields of its own; Construct only takes an instance
 * from the object pool.
 */
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public class EndBattle : BlueprintMessage
    {
		public EndBattle()
        {
        }
        

		public static EndBattle Construct()
        {
            var result = ObjectPool<EndBattle>.Allocate();

            return result;
        }
    }
}
