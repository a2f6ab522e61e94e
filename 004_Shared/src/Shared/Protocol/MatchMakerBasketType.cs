/*
 * Matchmaker basket kinds as ints; Max equals the count of the three before it.
 */
namespace Shared.Protocol
{
    public enum MatchMakerBasketType : int
    {
        Common = 0,
        FirstBattle = 1,
        Beginner = 2,
        Max = 3
    }
}
