/*
 * The missions of the game, read from Assets/LogicResources/Runtime/Data/MissionsData.bytes: a
 * storage document (XML of CStorageSerializer) whose root folder holds one folder a mission, with
 * the items
 *   Uid                    str, unique
 *   Name                   str, the design name
 *   Type                   str, a MissionType name (Dungeon for a PVE mission, Arena for a PVP map)
 *   ArenaId                int, unique
 *   PathToMapData          str, "Assets/..." path of the map data
 *   PathToUnitDescription  str, "Assets/..." path of the unit descriptions besides the heroes
 * A mission without a Uid, or whose items do not read, is logged and skipped; a later mission of
 * the same uid or arena replaces an earlier one.
 */
using System;
using System.Collections.Generic;
using Shared.Meta;
using Shared.Utils;

namespace Shared.CommonData
{
	public class MissionsData
	{
		private const string ITEM_UID = "Uid";
		private const string ITEM_NAME = "Name";
		private const string ITEM_TYPE = "Type";
		private const string ITEM_ARENA_ID = "ArenaId";
		private const string ITEM_PATH_TO_MAP_DATA = "PathToMapData";
		private const string ITEM_PATH_TO_UNIT_DESCRIPTION = "PathToUnitDescription";

		private readonly Dictionary<string, IMissionInfo> mMissions = new Dictionary<string, IMissionInfo>();
		private readonly Dictionary<int, IMissionInfo> mMissionsByArena = new Dictionary<int, IMissionInfo>();

		public void Init(byte[] data)
		{
			mMissions.Clear();
			mMissionsByArena.Clear();

			var root = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(XMLExtensions.XDocumentFromBytes(data), root, false))
			{
				Log.e("MissionsData: the data holds no missions");
				return;
			}

			foreach (StorageItem item in root.Items)
			{
				var folder = item as StorageFolder;
				if (folder == null)
					continue;
				try
				{
					string uid = folder.GetItemAsString(ITEM_UID);
					if (string.IsNullOrEmpty(uid))
					{
						Log.e("MissionsData: mission {0} has no {1}", folder.Name, ITEM_UID);
						continue;
					}
					var mission = new MissionInfo(
						uid,
						folder.GetItemAsString(ITEM_NAME),
						(MissionType)Enum.Parse(typeof(MissionType), folder.GetItemAsString(ITEM_TYPE, MissionType.Undefined.ToString()), false),
						folder.GetItemAsInt(ITEM_ARENA_ID),
						folder.GetItemAsString(ITEM_PATH_TO_MAP_DATA),
						folder.GetItemAsString(ITEM_PATH_TO_UNIT_DESCRIPTION));
					mMissions[mission.Uid] = mission;
					mMissionsByArena[mission.ArenaId] = mission;
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Log.e("MissionsData: mission {0} does not read: {1}", folder.Name, e.Message);
				}
			}
		}

		public IEnumerable<IMissionInfo> Missions
		{
			get { return mMissions.Values; }
		}

		/// <summary>
		/// Null when no mission has the uid.
		/// </summary>
		public IMissionInfo GetMission(string uid)
		{
			IMissionInfo mission;
			return uid != null && mMissions.TryGetValue(uid, out mission) ? mission : null;
		}

		/// <summary>
		/// Null when no mission has the arena.
		/// </summary>
		public IMissionInfo GetMissionInfoByArenaID(int arenaId)
		{
			IMissionInfo mission;
			return mMissionsByArena.TryGetValue(arenaId, out mission) ? mission : null;
		}

		private class MissionInfo : IMissionInfo
		{
			public MissionInfo(string uid, string name, MissionType type, int arenaId, string pathToMapData, string pathToUnitDescription)
			{
				Uid = uid;
				Name = name;
				Type = type;
				ArenaId = arenaId;
				PathToMapData = pathToMapData;
				PathToUnitDescription = pathToUnitDescription;
			}

			public string Uid { get; private set; }
			public string Name { get; private set; }
			public string DisplayName { get { return LocalicationKeyGenerationMethods.GenerateMissionNameKey(Uid); } }
			public MissionType Type { get; private set; }
			public int ArenaId { get; private set; }
			public string PathToMapData { get; private set; }
			public string PathToUnitDescription { get; private set; }
		}
	}
}
