/*
 * Extends the untrusted world contract with an extended command factory, available next to the
 * base members.
 */
using Shared;
using Shared.Battle.Common;
using Client.Battle;
using Client.Battle.Untrusted.Commands;

namespace Client.Battle.Untrusted
{
    public interface IUntrustedWorldPoh: IUntrustedWorld
    {
        CommandFactoryEx CommandFactoryPoh { get; }
    }
}
