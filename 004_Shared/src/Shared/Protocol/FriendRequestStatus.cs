/*
 * State of a friend request stored in a short, with Confirmed as zero.
 */
namespace Shared.Protocol
{
    public enum FriendRequestStatus : short
    {
        Confirmed = 0x00,
        Incoming = 0x01,
        Outgoing = 0x02,
        Undefined = 0x03
    }
}
