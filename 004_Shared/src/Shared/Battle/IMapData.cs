/*
 * Everything a battle map supplies: scenario and fog type, camera, respawn and mission tuning,
 * artefacts, spawn points and their dependency graph, navigation meshes, and trigger and quest
 * storage folders.
 */
using Pathfinding;

namespace Shared.Battle
{
	public interface IMapData
	{
		global::ScenarioType ScenarioType { get; }
		FogOfWarType FogOfWar { get; }
		ICameraSettings Camera { get; }
		IRespawnCoefficients RespawnCoefficients { get; }
		IMissionConstants MissionConstants { get; }
		IArtefactsSettings ArtefactsSettings { get; }
		ArrayEnumerable<ISpawnPointData> SpawnPoints { get; }
		ISpawnPointsGraph SpawnPointGraph { get; }
		INavMeshGraphSet NavMeshes { get; }
		global::StorageFolder TriggersData { get; }
		global::StorageFolder QuestsData { get; }
	}
}
