/*
 * System message codes counted by max, with None set apart at 0xFF, outside that range.
 */
namespace Shared.Protocol
{
    public enum SystemMessageType : byte
    {
        ChangeOnlineStatus = 0,
        Ban,
        Unban,
        max,
        None = 0xFF
    };
}
