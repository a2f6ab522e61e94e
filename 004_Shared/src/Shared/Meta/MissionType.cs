/*
 * Mission kinds spaced by ten, with Undefined as the zero default.
 */
namespace Shared.Meta {
	public enum MissionType {
		Undefined,
		Dungeon = 10,
		Arena = 20,
		BaseDefence = 30,
        MobaGameplay = 40
	}
}
