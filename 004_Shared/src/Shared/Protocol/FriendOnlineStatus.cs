/*
 * Byte-sized presence of a friend, with Undefined as the zero default.
 */
namespace Shared.Protocol
{
    public enum FriendOnlineStatus : byte
    {
        Undefined,
        Online,
        InSyncBattle,
        RecentlyOnline,
        Offline,
        InGroup,
        InAsyncBattle
    }
}
