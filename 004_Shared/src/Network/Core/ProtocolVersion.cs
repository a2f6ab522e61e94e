/*
 * Holds the protocol hash constant that ClientEndPoint sends in its acknowledge request.
 */
namespace Network.Core
{	
    public class ProtocolVersion
    {   
        public const string PROTOCOL_HASH = "6a8c4f39d33a36880e706bd7cd001ec0";
    }   
}
