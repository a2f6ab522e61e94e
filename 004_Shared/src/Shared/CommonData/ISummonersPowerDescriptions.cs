/*
 * The design data of the summoner's powers a player can take into battle: each power (its id, its
 * name and description as localization keys, whether it is enabled) and its icon.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public interface ISummonersPowerDescriptions
	{
		IEnumerable<ISummonersPower> Descriptions { get; }

		string GetIconPath(short id);
	}

	public interface ISummonersPower
	{
		short Id { get; }
		bool Enabled { get; }
		string Name { get; }
		string Description { get; }
	}
}
