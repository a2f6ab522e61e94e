/*
 * Queries of the meta command Common that the client asks about other players: the players of its
 * recent battles, and the online status of given players. They follow CommonSubCommand's codes.
 */
namespace Shared.Protocol
{
    public enum CommonQueryCode : byte
    {
        GetRecentPlayed = MetaGame.CommonSubCommand.max,
        GetOnlineStatus
    }
}
