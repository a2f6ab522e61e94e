/*
 * One mission (a PVE mission or a PVP map) as the missions data describes it: its uid and design
 * name, the localization keys of its shown name and description, its type, the arena the battle
 * server names it by, and the paths ("Assets/...") of its map data and of its unit descriptions.
 * A PVE mission of the campaign also has its place there (its chapter, its index in the chapter,
 * the missions to complete before it), the heroes' power it asks for, the localization keys of its
 * objectives, its icon, the mission tokens an automatic completion costs and the loot of a win;
 * a mission outside the campaign has no chapter (null) and none of these.
 */
using System.Collections.Generic;
using Shared.Meta;

namespace Shared.CommonData
{
	public interface IMissionInfo
	{
		string Uid { get; }
		string Name { get; }

		/// <summary>
		/// A localization key: "[MissionInfo_{Uid}_DisplayName]".
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// A localization key: "[MissionInfo_{Uid}_DisplayDescription]".
		/// </summary>
		string DisplayDescription { get; }

		MissionType Type { get; }
		int ArenaId { get; }
		string PathToMapData { get; }
		string PathToUnitDescription { get; }

		/// <summary>The campaign's chapter (act) the mission is in; null outside the campaign.</summary>
		IChapterInfo ParentChapter { get; }

		/// <summary>The mission's index in its chapter, from 0.</summary>
		int IndexInChapter { get; }

		/// <summary>The mission's number in its act as shown, from 0 (the index in the chapter).</summary>
		int MissionIndexInAct { get; }

		/// <summary>The missions to complete before this one can be played.</summary>
		IEnumerable<IMissionInfo> ParentMissions { get; }

		int RequiredHeroesPower { get; }
		string IconPath { get; }

		/// <summary>The localization keys of the mission's objectives.</summary>
		string[] MissionObjectiveDescriptions { get; }

		/// <summary>The mission tokens an automatic completion costs.</summary>
		int AutocompletePrice { get; }

		/// <summary>What a win gives.</summary>
		MissionLootData WinLootData { get; }
	}

	/// <summary>The loot of a mission's win: the experience and the soft currency.</summary>
	public class MissionLootData
	{
		public int Experience;
		public int SoftCurrency;
	}
}
