/*
 * Tag type for ID<LogicTick>, the number of a logic tick of a battle. No value of it is made.
 */
namespace Shared.Battle
{
    public sealed class LogicTick
    {
        private LogicTick()
        {
        }
    }
}
