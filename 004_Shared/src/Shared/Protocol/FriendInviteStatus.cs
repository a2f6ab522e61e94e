/*
 * Byte-sized state of a friend invite: none, pending or rejected.
 */
namespace Shared.Protocol
{
    public enum FriendInviteStatus : byte
    {
        None = 0x00,
        Pending = 0x01,
        Rejected = 0x02
    }
}
