/*
 * Aim data of a target selector: its position, direction and selector data.
 */
using Geom2d;
using Shared.Battle.Common;

namespace Client.Battle
{
    public interface ITargetSelector
    {
        Vector LocalPosition { get; }
        Vector Direction { get; }
        ITargetSelectorData Data { get; }
    }
}
