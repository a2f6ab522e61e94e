/*
 * The data of one battle map, read from its map data file (a storage document, XML of
 * CStorageSerializer, under Assets/LogicResources/Runtime/Data/MapData/). The root folder holds
 *   ScenarioType  str, a ScenarioType name (None when absent)
 *   FogOfWar      str, a FogOfWarType name (DistanceAndBrush when absent)
 *   Triggers      folder, the map's triggers, kept as they are read
 *   Quests        folder, the map's quests, kept as they are read
 * The camera, respawn, mission, artefact, spawn point and navigation data are not read from the
 * file yet: they are null (no spawn points), for the battle to fill in.
 */
using System;
using System.Xml.Linq;
using Pathfinding;

namespace Shared.Battle
{
	public class MapData : IMapData
	{
		private const string ITEM_SCENARIO_TYPE = "ScenarioType";
		private const string ITEM_FOG_OF_WAR = "FogOfWar";
		private const string FOLDER_QUESTS = "Quests";

		public global::ScenarioType ScenarioType { get; private set; }
		public FogOfWarType FogOfWar { get; private set; }
		public ICameraSettings Camera { get; private set; }
		public IRespawnCoefficients RespawnCoefficients { get; private set; }
		public IMissionConstants MissionConstants { get; private set; }
		public IArtefactsSettings ArtefactsSettings { get; private set; }
		public ArrayEnumerable<ISpawnPointData> SpawnPoints { get; private set; }
		public ISpawnPointsGraph SpawnPointGraph { get; private set; }
		public INavMeshGraphSet NavMeshes { get; private set; }
		public global::StorageFolder TriggersData { get; private set; }
		public global::StorageFolder QuestsData { get; private set; }

		/// <summary>
		/// Null, logged, when the document is no storage document or an item does not read.
		/// </summary>
		public static MapData CreateFromXDoc(XDocument xDoc)
		{
			var root = new global::StorageFolder();
			if (!global::CStorageSerializer.loadFromXDoc(xDoc, root, false))
			{
				Log.e("MapData: the document holds no map data");
				return null;
			}

			try
			{
				var mapData = new MapData();
				mapData.ScenarioType = (global::ScenarioType)Enum.Parse(typeof(global::ScenarioType), root.GetItemAsString(ITEM_SCENARIO_TYPE, global::ScenarioType.None.ToString()), false);
				mapData.FogOfWar = (FogOfWarType)Enum.Parse(typeof(FogOfWarType), root.GetItemAsString(ITEM_FOG_OF_WAR, FogOfWarType.DistanceAndBrush.ToString()), false);
				mapData.TriggersData = root.GetFolder(MapDataBehaviourConstants.TRIGGERS_FOLDER_NAME);
				mapData.QuestsData = root.GetFolder(FOLDER_QUESTS);
				return mapData;
			}
			catch (ArgumentException e)
			{
				Log.e("MapData: {0}", e.Message);
				return null;
			}
		}
	}
}
