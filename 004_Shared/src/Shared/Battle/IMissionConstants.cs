/*
 * Per-mission tuning. It holds timers as DeltaTime values, experience and assistance settings, AI
 * activation delays, damage-per-second counter windows, player inactivity checks, priority weight
 * tables, team progress and serial-kill coefficients.
 */
using System.Xml.Serialization;

namespace Shared.Battle
{
	public interface IMissionConstants
	{
		DeltaTime TimedExperienceTimeout { get; }
		int TimedExperienceValue { get; }
		float HeroKillBallanceCoefficient { get; }
		DeltaTime AssistanceTimeToKill { get; }
		DeltaTime IndirectAssistanceTimeToKill { get; }
		float AssistanceRadiusToGiveExp { get; }
		float StandartSpeed { get; }
		DeltaTime InBushHideOffset { get; }
		/// <summary>
		/// Both weight tables use the WeightTable type nested in the MissionConstants class.
		/// </summary>
		MissionConstants.WeightTable HealthPriorityWeightTable { get; }
		MissionConstants.WeightTable DistancePriorityWeightTable { get; }
		DeltaTime AiActivationStartBatlleTime { get; }
		DeltaTime BotsAiActivationStartBatlleTime { get; }
		DeltaTime AiActivationDisconnectTime { get; }
		DeltaTime ShortDPSCounter { get; }
		DeltaTime LongDPSCounter { get; }
		DeltaTime PlayersCheckPeriod { get; }
		DeltaTime PlayersInactivityPeriod { get; }
		ITeamProgress TeamProgress { get; }
		ISerialKillingExpCoefficients SerialKilling { get; }
	}
}
