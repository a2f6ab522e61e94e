/*
 * Registers response handlers for meta commands: global ones keyed by command alone, and local
 * ones keyed by command, sub-command and owning listener so they can be removed per owner;
 * StopHandlers stops handling.
 */
using Client.Network;
using Common.MetaGame;
using Log = Client.Utils.Log;

namespace Network
{
    public interface ICommandHandler
    {
        void RegisterGlobalHandler(MetaCommand command, Network.Client.AbstractHandler handler);

        bool RegisterLocalCommandHandler(MetaCommand command, int subCommand, Network.Client.INetworkResponseListener owner, Network.Client.AbstractHandler.responseResultHandlerDelegate handler);

        void RemoveLocalCommandHandlers(Network.Client.INetworkResponseListener owner, MetaCommand command = 0, int subCommand = 0);

        void StopHandlers();
    }
}
