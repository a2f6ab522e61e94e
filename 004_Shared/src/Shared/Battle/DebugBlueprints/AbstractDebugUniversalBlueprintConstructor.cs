/*
 * Base for factories that build a debug data handler by reading its fields from a serializer.
 */
using Shared.BinarySerializer;
using Shared.Pool;
using Shared.Battle.LogicMessages;

namespace Shared.Battle.DebugBlueprints
{
    public abstract class AbstractDebugUniversalBlueprintConstructor
    {
        public abstract IDebugDataHandler Construct(IBinarySerializer saver);
    }
}
