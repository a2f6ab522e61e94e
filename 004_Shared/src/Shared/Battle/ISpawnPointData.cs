/*
 * Full configuration of one unit spawn point. It covers waypoints, team, start, spawn and wave
 * delays, level limit and timeout, unit lifetime, flags, the units to spawn, its own id and
 * dependency id, and a hierarchy path.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Shared.Battle.Trusted;

namespace Shared.Battle
{
	/// <summary>
	/// Extending IMapObjectData means every spawn point also exposes a MapPosition and a
	/// MapObjectType.
	/// </summary>
	public interface ISpawnPointData : IMapObjectData
	{
		List<MapObjectData> WayPoints { get; }
		string Name { get; }
		int Team { get; }
		float StartDelay { get; }
		float SpawnDelay { get; }
		float WaveDelay { get; }
		SpawnPointType SpawnPointType { get; }
		int LevelLimit { get; }
		float LevelupTimeout { get; }
		float UnitLifeTime { get; }
		bool AlternateDeathAnim { get; }
		bool CanLevelUpInDisabledState { get; }
		List<UnitSpawnData> SpawnData { get; }
		int ID { get; }
		int DependencyID { get; }
		bool SpawnAllUnitsInSomePlace { get; }
		bool UseWaveDelayRespawnTime { get; }
		string HierarhyPath { get; }
	}
}
