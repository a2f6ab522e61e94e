/*
 * Abstract base for meta game request and response messages, holding a payload, a command, a sub
 * command byte and a request id. Serialize writes the payload first, then the command as one byte,
 * then the sub command and the request id. Subclasses append their own fields after calling it.
 */
using MetaGame;
using Shared.BinarySerializer;


namespace Shared.Protocol
{
    public abstract class MetaMessage : IDataStruct
    {
        public IDataStruct Data;
        public MetaCommand Command;
        public byte SubCommand;
        public int RequestId;


        protected MetaMessage() { }


        protected MetaMessage(IDataStruct data, MetaCommand command, byte subCommand, int requestId)
        {
            this.Data = data;
            this.Command = command;
            this.SubCommand = subCommand;
            this.RequestId = requestId;
        }


        public virtual bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Data);
            var tmpByte = (byte)Command;
            dst.Add(ref tmpByte);
            Command = (MetaCommand)tmpByte;
            dst.Add(ref SubCommand);
            dst.Add(ref RequestId);
            return true;
        }
    }
}
