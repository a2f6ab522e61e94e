/*
 * Shows one kind of debug blueprint on the client. The viewer is the client's blueprint viewer;
 * it is passed as an object so that the battle model does not depend on the client's views.
 */
namespace Shared.Battle.DebugBlueprints
{
    public abstract class AbstractDebugBlueprintTypeExecutor
    {
        public abstract void Execute(object viewer);
    }
}
