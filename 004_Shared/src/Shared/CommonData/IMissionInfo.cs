/*
 * One mission (a PVE mission or a PVP map) as the missions data describes it: its uid and design
 * name, the localization key of its shown name, its type, the arena the battle server names it
 * by, and the paths ("Assets/...") of its map data and of its unit descriptions.
 */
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

		MissionType Type { get; }
		int ArenaId { get; }
		string PathToMapData { get; }
		string PathToUnitDescription { get; }
	}
}
