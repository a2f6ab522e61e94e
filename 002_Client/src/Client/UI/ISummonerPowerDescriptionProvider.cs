/*
 * Exposes the summoner power descriptions source to whoever needs it.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface ISummonerPowerDescriptionProvider
    {
        ISummonersPowerDescriptions SummonerPowerDescription { get; }
    }
}
