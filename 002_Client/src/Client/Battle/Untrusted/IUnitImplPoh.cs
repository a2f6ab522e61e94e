/*
 * Extends the unit contracts with access to a user strategy component.
 */
using Shared.Battle;
using Shared.Battle.Common;

namespace Client.Battle.Untrusted
{
    public interface IUnitImplPoh : IUnitImpl, IUnit
    {
        IUserStrategyComponentPoh Strategies { get; }
    }
}
