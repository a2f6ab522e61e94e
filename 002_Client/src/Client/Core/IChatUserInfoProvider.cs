/*
 * Looks up a chat user by a long user id.
 */
using Shared.Protocol;

namespace Client.Core
{
    public interface IChatUserInfoProvider
    {
        IChatUser GetChatUser(long userId);
    }
}
