/*
 * The design data of the summoner's powers a player can take into battle: each power (its id, its
 * name and description as localization keys, whether it is enabled, the account level that
 * unlocks it) and its icon; for the main menu's summoner-power screen also its small tutorial
 * picture and the part of its ability's data the screen shows (cooldown, the side it targets).
 * The members after the first ones have defaults (no level, no ability data, no picture), so a
 * source that knows only the battle's part stays one.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public interface ISummonersPowerDescriptions
	{
		IEnumerable<ISummonersPower> Descriptions { get; }

		string GetIconPath(short id);

		/// <summary>The power's ability data as the screen reads it; null when the data names none.</summary>
		ISummonersPowerAbilityData GetAbilityData(ISummonersPower power) { return null; }

		/// <summary>The path of the power's small tutorial picture; null for none.</summary>
		string GetTutorialPath(short id) { return null; }
	}

	public interface ISummonersPower
	{
		short Id { get; }
		bool Enabled { get; }
		string Name { get; }
		string Description { get; }

		/// <summary>The tag the statistics name the power by.</summary>
		string Tag { get { return string.Empty; } }

		/// <summary>The account level from which the power can be taken (0: from the start).</summary>
		int AccountLevel { get { return 0; } }
	}

	/// <summary>The cooldown of a power's ability and its target selector's part the screen shows.</summary>
	public interface ISummonersPowerAbilityData
	{
		DeltaTime Cooldown { get; }
		ISummonersPowerTargetSelectorData TargetSelectorData { get; }
	}

	public interface ISummonersPowerTargetSelectorData
	{
		ISummonersPowerTargetUnitData UnitData { get; }
	}

	public interface ISummonersPowerTargetUnitData
	{
		Shared.Battle.Common.UnitSide Side { get; }
	}
}
