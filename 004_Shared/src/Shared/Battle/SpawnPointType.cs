/*
 * Spawn point kinds, numbered from Regular at 0.
 */
namespace Shared.Battle {
	public enum SpawnPointType {
		Regular,
		Hero,
		Temp,
		Glyph,
		SingleUnit,
		MonstersSpawner
	}
}
