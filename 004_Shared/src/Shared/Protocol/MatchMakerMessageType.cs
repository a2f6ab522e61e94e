/*
 * Byte codes of matchmaker messages; max follows the last one and equals their count.
 */
namespace Shared.Protocol
{
    public enum MatchMakerMessageType : byte
    {
        JoinRequest = 0,
        JoinAnswer = 1,
        GroupJoinRequest = 2,
        StartWithBots = 3,
        LeaveNotify = 4,
        max
    };
}
