/*
 * A chat participant's id, name, avatar id and account type.
 */
using Shared.Protocol;
using Shared.CommonData;

namespace Client.Core
{
    public interface IChatUser
    {
        long Id { get; }
        string Name { get; }
        short AvatarId { get; }
        AccountType AccountType { get; }
    }
}
