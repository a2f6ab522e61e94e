/*
 * Folder names for map spawners, triggers and map data, plus the map object kinds.
 */
namespace Shared.Battle {
	public static class MapDataBehaviourConstants {
		public const string SPAWNERS_FOLDER_NAME = "Spawners";
		public const string TRIGGERS_FOLDER_NAME = "Triggers";
		public const string MAPDATA_FOLDER_NAME = "MapData";
	}

	public enum MapObjectType {
		WayPoint,
		SpawnPoint,
	}
}
