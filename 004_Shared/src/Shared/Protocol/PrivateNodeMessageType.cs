/*
 * Byte codes of messages between private nodes, numbered from zero; max equals the count of the
 * six codes.
 */
namespace Shared.Protocol
{
    public enum PrivateNodeMessageType : byte
    {
        MatchMakerCreateTeam = 0,
        AliveBattleCheck,
        AliveBattleSuccess,
        AliveBattleError,
        NewClientMessage,
        NewInboxMessage,
        max
    };
}
