/*
 * Request form of MetaMessage; it adds no fields, so its serialized form is exactly the base
 * layout.
 */
using MetaGame;
using Shared.BinarySerializer;


namespace Shared.Protocol
{
    public class MetaMessageRequest : MetaMessage
    {
        public MetaMessageRequest()
        { }


        public MetaMessageRequest(IDataStruct data, MetaCommand command, byte subCommand, int requestId)
            : base(data, command, subCommand, requestId)
        { }
    }
}
