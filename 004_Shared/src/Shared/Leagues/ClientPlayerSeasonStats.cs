namespace Shared.Leagues
{
    /// <summary>
    /// A player's standing in the ranked season (IUserData.SeasonStats). The leagues are not built
    /// yet, so nothing fills or reads it.
    /// </summary>
    public class ClientPlayerSeasonStats
    {
    }
}
