/*
 * Queues outgoing meta queries and the responses that arrive for them.
 */
using Shared.Protocol;

namespace Meta.Client.Network
{
    public interface IMetaCommandDispatcher
    {
        void PushMessage(ClientMessage msg);

        void AddResponse(MetaMessageResponse wrapper);

        void Clear();
    }
}
