/*
 * Response form of MetaMessage that adds an Error state.
 */
using MetaGame;
using Shared.BinarySerializer;


namespace Shared.Protocol
{
    public class MetaMessageResponse : MetaMessage
    {
        public Error State;


        public MetaMessageResponse()
        { }


        public MetaMessageResponse(IDataStruct data, MetaCommand command, byte subCommand, Error state, int requestId = 0)
            : base(data, command, subCommand, requestId)
        {
            this.State = state;
        }


        /// <summary>
        /// The base fields go first and the state byte last, so the state follows the request id in
        /// the stream. requestId defaults to 0 when not given.
        /// </summary>
        public override bool Serialize(IBinarySerializer dst)
        {
            base.Serialize(dst);

            var tmpByte = (byte)State;
            dst.Add(ref tmpByte);
            State = (Error)tmpByte;
            return true;
        }
    }
}
