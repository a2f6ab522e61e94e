/*
 * Links a Facebook account by sending a user id and an email address, in that order.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public sealed class SetFacebookAccountRequest : IDataStruct
    {
        public string UserId;
        public string EmailAddress;

        public SetFacebookAccountRequest()
        {
        }

        public SetFacebookAccountRequest(string userId, string emailAddress)
        {
            UserId = userId;
            EmailAddress = emailAddress;
        }
        
        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref UserId);
            dst.Add(ref EmailAddress);
            return true;
        }

        public bool Validate()
        {
            // Only UserId is required, and EmailAddress may be null or empty. A user id of spaces
            // passes because nothing is trimmed.
            return !string.IsNullOrEmpty(UserId);
        }
    }
}
