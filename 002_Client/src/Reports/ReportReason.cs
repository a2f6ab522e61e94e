/*
 * Why a player is reported after a battle.
 */
namespace Shared.Meta.Karma
{
    public enum ReportReason : byte
    {
        Afk,
        Cheating,
        Abuse
    }
}
