/*
 * A spawn point of the map data; see ISpawnPointData for each value. Its ID is what
 * ID<SpawnPointData> in the spawn point graph stands for.
 */
using System.Collections.Generic;

namespace Shared.Battle.Trusted
{
	public class SpawnPointData : MapObjectData, ISpawnPointData
	{
		public SpawnPointData()
		{
			MapObjectType = MapObjectType.SpawnPoint;
			WayPoints = new List<MapObjectData>();
			SpawnData = new List<UnitSpawnData>();
		}

		public List<MapObjectData> WayPoints { get; set; }
		public string Name { get; set; }
		public int Team { get; set; }
		public float StartDelay { get; set; }
		public float SpawnDelay { get; set; }
		public float WaveDelay { get; set; }
		public SpawnPointType SpawnPointType { get; set; }
		public int LevelLimit { get; set; }
		public float LevelupTimeout { get; set; }
		public float UnitLifeTime { get; set; }
		public bool AlternateDeathAnim { get; set; }
		public bool CanLevelUpInDisabledState { get; set; }
		public List<UnitSpawnData> SpawnData { get; set; }
		public int ID { get; set; }
		public int DependencyID { get; set; }
		public bool SpawnAllUnitsInSomePlace { get; set; }
		public bool UseWaveDelayRespawnTime { get; set; }
		public string HierarhyPath { get; set; }
	}
}
