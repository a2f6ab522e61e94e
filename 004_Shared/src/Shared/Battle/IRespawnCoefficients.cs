/*
 * Float coefficients and times for respawning: a team progress factor, base and primary respawn
 * times, an ending time, and the start times of mid and late game.
 */
using System.Xml.Serialization;
using Shared.Battle;

namespace Shared.Battle
{
	public interface IRespawnCoefficients
	{
		float PrTeamProgressCoefficient { get; }
		float PrBaseRespawnTimeCoefficient { get; }
		float PrCMCoefficient { get; }
		float PrPrimaryRespawnTime { get; }
		float PrEndingRespawnTime { get; }
		float PrMidGameStartTime { get; }
		float PrLateGameStartTime { get; }
	}
}
