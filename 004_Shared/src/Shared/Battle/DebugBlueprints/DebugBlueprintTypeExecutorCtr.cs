/*
 * Makes the executor that shows a debug blueprint's data; one subclass per blueprint type.
 */
namespace Shared.Battle.DebugBlueprints
{
    public abstract class DebugBlueprintTypeExecutorCtr
    {
        public abstract AbstractDebugBlueprintTypeExecutor Construct(IDebugDataHandler handler);
    }
}
