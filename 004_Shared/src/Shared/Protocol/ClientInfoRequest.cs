/*
 * Sends the client platform as one byte, and Validate rejects any value that is not a defined
 * PlatformType member.
 */
using System;
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class ClientInfoRequest : IDataStruct
    {
        public PlatformType Platform;

        public bool Validate()
        {
            return Enum.IsDefined(typeof(PlatformType), Platform);
        }

        public bool Serialize(IBinarySerializer dst)
        {
            // Add takes the byte by ref, so the cast back stores whatever value Add leaves in it.
            byte platformByte = (byte)Platform;

            dst.Add(ref platformByte);
            Platform = (PlatformType)platformByte;

            return true;
        }
    }
}
