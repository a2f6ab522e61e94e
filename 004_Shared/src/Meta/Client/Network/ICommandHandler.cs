/*
 * Registers response handlers for meta commands: a global handler per command, and local
 * handlers keyed by command, sub-command and owner, so they can be removed per owner.
 */
using MetaGame;

namespace Meta.Client.Network
{
    public interface ICommandHandler
    {
        void RegisterGlobalHandler(MetaCommand command, AbstractHandler handler);

        bool RegisterLocalCommandHandler(MetaCommand command, byte subCommand, INetworkResponseListener owner, AbstractHandler.responseResultHandlerDelegate handler);

        /// <summary>
        /// Undefined command or sub-command 0 match all.
        /// </summary>
        void RemoveLocalCommandHandlers(INetworkResponseListener owner, MetaCommand command = MetaCommand.Undefined, int subCommand = 0);

        void StopHandlers();
    }
}
