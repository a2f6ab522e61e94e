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
 * and, for a mission of the campaign,
 *   Chapter                str, the uid of its chapter (the missions of a chapter in their order here)
 *   RequiredHeroesPower    int
 *   AutocompletePrice      int, the mission tokens an automatic completion costs
 *   Icon                   str, "Assets/..." path of its sprite
 *   Objectives             folder of str, the localization keys of its objectives
 *   Loot                   folder: Experience and SoftCurrency (int), what a win gives
 * and one folder named Chapters, one folder a chapter (act) in it, in their order in their difficulty:
 *   Uid (str, unique), Name (str, a localization key), Difficulty (str, a DifficultyLevel name),
 *   Type (str, the BattleType its missions are played as; default AsyncPVE)
 * A mission opens after the one before it in its chapter, the first one of a chapter after the
 * last one (the finish mission) of the chapter before; a chapter after the chapter before it.
 * A mission without a Uid, or whose items do not read, is logged and skipped; a later mission of
 * the same uid or arena replaces an earlier one. A mission naming an unknown chapter is outside
 * the campaign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Meta;
using Shared.Utils;

namespace Shared.CommonData
{
	public class MissionsData : IMissionsData
	{
		private const string ITEM_UID = "Uid";
		private const string ITEM_NAME = "Name";
		private const string ITEM_TYPE = "Type";
		private const string ITEM_ARENA_ID = "ArenaId";
		private const string ITEM_PATH_TO_MAP_DATA = "PathToMapData";
		private const string ITEM_PATH_TO_UNIT_DESCRIPTION = "PathToUnitDescription";
		private const string FOLDER_CHAPTERS = "Chapters";

		private readonly Dictionary<string, IMissionInfo> mMissions = new Dictionary<string, IMissionInfo>();
		private readonly Dictionary<int, IMissionInfo> mMissionsByArena = new Dictionary<int, IMissionInfo>();
		private readonly Dictionary<string, ChapterInfo> mChapters = new Dictionary<string, ChapterInfo>();
		private readonly List<DifficultyInfo> mDifficulties = new List<DifficultyInfo>();

		public void Init(byte[] data)
		{
			mMissions.Clear();
			mMissionsByArena.Clear();
			mChapters.Clear();
			mDifficulties.Clear();

			var root = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(XMLExtensions.XDocumentFromBytes(data), root, false))
			{
				Log.e("MissionsData: the data holds no missions");
				return;
			}

			StorageFolder chapters = root.GetFolder(FOLDER_CHAPTERS);
			if (chapters != null)
				ReadChapters(chapters);

			foreach (StorageItem item in root.Items)
			{
				var folder = item as StorageFolder;
				if (folder == null || folder == chapters)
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
					mission.ReadCampaign(folder);
					IMissionInfo earlier;
					if (mMissions.TryGetValue(mission.Uid, out earlier))
						((MissionInfo)earlier).Leave();
					mMissions[mission.Uid] = mission;
					mMissionsByArena[mission.ArenaId] = mission;
					ChapterInfo chapter;
					string chapterUid = folder.GetItemAsString("Chapter");
					if (chapterUid != null && mChapters.TryGetValue(chapterUid, out chapter))
						chapter.Add(mission);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Log.e("MissionsData: mission {0} does not read: {1}", folder.Name, e.Message);
				}
			}
		}

		private void ReadChapters(StorageFolder chapters)
		{
			foreach (StorageItem item in chapters.Items)
			{
				var folder = item as StorageFolder;
				if (folder == null)
					continue;
				try
				{
					string uid = folder.GetItemAsString(ITEM_UID);
					if (string.IsNullOrEmpty(uid) || mChapters.ContainsKey(uid))
					{
						Log.e("MissionsData: chapter {0} has no {1} of its own", folder.Name, ITEM_UID);
						continue;
					}
					var level = (DifficultyLevel)Enum.Parse(typeof(DifficultyLevel), folder.GetItemAsString("Difficulty", DifficultyLevel.Normal.ToString()), false);
					DifficultyInfo difficulty = mDifficulties.Find(d => d.Level == level);
					if (difficulty == null)
					{
						difficulty = new DifficultyInfo(level);
						mDifficulties.Add(difficulty);
					}
					var chapter = new ChapterInfo(uid, folder.GetItemAsString(ITEM_NAME, uid),
						(BattleType)Enum.Parse(typeof(BattleType), folder.GetItemAsString(ITEM_TYPE, BattleType.AsyncPVE.ToString()), false), difficulty);
					difficulty.Add(chapter);
					mChapters[uid] = chapter;
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Log.e("MissionsData: chapter {0} does not read: {1}", folder.Name, e.Message);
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

		public IEnumerable<IDifficultyInfo> Difficulties
		{
			get { return mDifficulties; }
		}

		public IDifficultyInfo GetDifficulty(DifficultyLevel level)
		{
			return mDifficulties.Find(d => d.Level == level);
		}

		public IChapterInfo GetChapter(string uid)
		{
			ChapterInfo chapter;
			return uid != null && mChapters.TryGetValue(uid, out chapter) ? chapter : null;
		}

		private class MissionInfo : IMissionInfo
		{
			private ChapterInfo mChapter;

			public MissionInfo(string uid, string name, MissionType type, int arenaId, string pathToMapData, string pathToUnitDescription)
			{
				Uid = uid;
				Name = name;
				Type = type;
				ArenaId = arenaId;
				PathToMapData = pathToMapData;
				PathToUnitDescription = pathToUnitDescription;
				MissionObjectiveDescriptions = new string[0];
				WinLootData = new MissionLootData();
			}

			public void ReadCampaign(StorageFolder folder)
			{
				RequiredHeroesPower = folder.GetItemAsInt("RequiredHeroesPower");
				AutocompletePrice = folder.GetItemAsInt("AutocompletePrice");
				IconPath = folder.GetItemAsString("Icon");
				StorageFolder objectives = folder.GetFolder("Objectives");
				if (objectives != null)
					MissionObjectiveDescriptions = objectives.Items.Cast<StorageItem>().Where(i => !(i is StorageFolder)).Select(i => i.asString()).ToArray();
				StorageFolder loot = folder.GetFolder("Loot");
				if (loot != null)
					WinLootData = new MissionLootData { Experience = loot.GetItemAsInt("Experience"), SoftCurrency = loot.GetItemAsInt("SoftCurrency") };
			}

			public void SetChapter(ChapterInfo chapter, int index)
			{
				mChapter = chapter;
				IndexInChapter = index;
			}

			/// <summary>A later mission of the uid replaces this one in its chapter.</summary>
			public void Leave()
			{
				if (mChapter != null)
					mChapter.Remove(this);
			}

			public string Uid { get; private set; }
			public string Name { get; private set; }
			public string DisplayName { get { return LocalicationKeyGenerationMethods.GenerateMissionNameKey(Uid); } }
			public string DisplayDescription { get { return LocalicationKeyGenerationMethods.GenerateMissionDescriptionKey(Uid); } }
			public MissionType Type { get; private set; }
			public int ArenaId { get; private set; }
			public string PathToMapData { get; private set; }
			public string PathToUnitDescription { get; private set; }
			public IChapterInfo ParentChapter { get { return mChapter; } }
			public int IndexInChapter { get; private set; }
			public int MissionIndexInAct { get { return IndexInChapter; } }
			public int RequiredHeroesPower { get; private set; }
			public string IconPath { get; private set; }
			public string[] MissionObjectiveDescriptions { get; private set; }
			public int AutocompletePrice { get; private set; }
			public MissionLootData WinLootData { get; private set; }

			public IEnumerable<IMissionInfo> ParentMissions
			{
				get
				{
					if (mChapter == null)
						yield break;
					if (IndexInChapter > 0)
						yield return mChapter.GetMission(IndexInChapter - 1);
					else if (mChapter.PreviousChapter != null && mChapter.PreviousChapter.FinishMission != null)
						yield return mChapter.PreviousChapter.FinishMission;
				}
			}
		}

		private class ChapterInfo : IChapterInfo
		{
			private readonly List<MissionInfo> mMissions = new List<MissionInfo>();
			private readonly DifficultyInfo mDifficulty;

			public ChapterInfo(string uid, string name, BattleType type, DifficultyInfo difficulty)
			{
				Uid = uid;
				Name = name;
				Type = type;
				mDifficulty = difficulty;
				IndexInDifficulty = difficulty.ChaptersInfoCount;
			}

			public void Add(MissionInfo mission)
			{
				mission.SetChapter(this, mMissions.Count);
				mMissions.Add(mission);
			}

			public void Remove(MissionInfo mission)
			{
				mMissions.Remove(mission);
				for (int i = 0; i < mMissions.Count; i++)
					mMissions[i].SetChapter(this, i);
			}

			public string Uid { get; private set; }
			public string Name { get; private set; }
			public BattleType Type { get; private set; }
			public IDifficultyInfo ParentDifficulty { get { return mDifficulty; } }
			public int IndexInDifficulty { get; private set; }

			public IChapterInfo PreviousChapter
			{
				get { return IndexInDifficulty > 0 ? mDifficulty.GetChapter(IndexInDifficulty - 1) : null; }
			}

			public IEnumerable<IChapterInfo> ParentChapters
			{
				get
				{
					IChapterInfo previous = PreviousChapter;
					return previous != null ? new[] { previous } : new IChapterInfo[0];
				}
			}

			public IEnumerable<IMissionInfo> MissionsInfo { get { return mMissions; } }
			public int MissionsCount { get { return mMissions.Count; } }
			public IMissionInfo StartMission { get { return mMissions.Count > 0 ? mMissions[0] : null; } }
			public IMissionInfo FinishMission { get { return mMissions.Count > 0 ? mMissions[mMissions.Count - 1] : null; } }

			public IMissionInfo GetMission(int index)
			{
				return index >= 0 && index < mMissions.Count ? mMissions[index] : null;
			}
		}

		private class DifficultyInfo : IDifficultyInfo
		{
			private readonly List<ChapterInfo> mChapters = new List<ChapterInfo>();

			public DifficultyInfo(DifficultyLevel level)
			{
				Level = level;
			}

			public void Add(ChapterInfo chapter)
			{
				mChapters.Add(chapter);
			}

			public ChapterInfo GetChapter(int index)
			{
				return index >= 0 && index < mChapters.Count ? mChapters[index] : null;
			}

			public DifficultyLevel Level { get; private set; }
			public int ChaptersInfoCount { get { return mChapters.Count; } }
			public IChapterInfo StartChapter { get { return mChapters.Count > 0 ? mChapters[0] : null; } }
			public IEnumerable<IChapterInfo> ChaptersInfo { get { return mChapters; } }
		}
	}
}
