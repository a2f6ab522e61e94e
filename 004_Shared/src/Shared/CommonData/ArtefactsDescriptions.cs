/*
 * The design data of all artefacts (IArtefactsDescriptions): each artefact's description by its
 * id or by its shard item, and the tuning constants of the artefact ranking (0 for a constant the
 * data does not set). Init reads a storage document (XML of CStorageSerializer; the client's is
 * Assets/LogicResources/Runtime/Data/Sparks.bytes): each folder of the root one artefact, with
 *   Id (int), Tag (str), Type (str: Battle, Spark), Rarity (str: Common, Rare, Epic),
 *   Category (str: Attack, Defense, Jungles, Utility), ShardItemId (int: its item in Inventory.bytes)
 *   Levels (folder): one folder per level, in order from level 1, with ShardsCount (int: the
 *     shards it takes to reach it) and Buffs (folder: each item a stat (an RpgParameter name) and its value)
 * e.g. <folder name="Blade"><int name="Id">1</int><str name="Tag">blade</str>...</folder>
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Shared.Utils;

namespace Shared.CommonData
{
	public class ArtefactsDescriptions : IArtefactsDescriptions
	{
		private readonly Dictionary<short, IArtefactData> mArtefacts = new Dictionary<short, IArtefactData>();
		private readonly Dictionary<ArtefactConstant, float> mConstants = new Dictionary<ArtefactConstant, float>();

		public ArtefactsDescriptions()
		{
		}

		public ArtefactsDescriptions(IDictionary<short, IArtefactData> artefacts, IDictionary<ArtefactConstant, float> constants)
		{
			if (artefacts != null)
			{
				foreach (var pair in artefacts)
					mArtefacts[pair.Key] = pair.Value;
			}
			if (constants != null)
			{
				foreach (var pair in constants)
					mConstants[pair.Key] = pair.Value;
			}
		}

		/// <summary>
		/// Data that is no storage document, or an artefact that does not read, is logged and left out.
		/// </summary>
		public void Init(byte[] data)
		{
			mArtefacts.Clear();
			var root = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(XMLExtensions.XDocumentFromBytes(data), root, false))
			{
				Log.e("ArtefactsDescriptions: the data is no storage document");
				return;
			}
			foreach (StorageItem item in root.Items)
			{
				var folder = item as StorageFolder;
				if (folder == null)
					continue;
				try
				{
					var artefact = new ArtefactData(folder);
					mArtefacts[artefact.Id] = artefact;
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Log.e("ArtefactsDescriptions: artefact {0} does not read: {1}", folder.Name, e.Message);
				}
			}
		}

		public IEnumerable<IArtefactData> AllArtefacts
		{
			get { return mArtefacts.Values; }
		}

		public IArtefactData GetDescription(short id)
		{
			IArtefactData data;
			return mArtefacts.TryGetValue(id, out data) ? data : null;
		}

		public IArtefactData GetDescriptionByShard(short shardItemId)
		{
			return mArtefacts.Values.FirstOrDefault(a => a.ShardItemId == shardItemId);
		}

		public IEnumerable<IArtefactData> GetArtefactsWithCategory(ArtefactCategories category)
		{
			return mArtefacts.Values.Where(a => a.Category == category);
		}

		public bool IsArtefactEnabled(short id)
		{
			return mArtefacts.ContainsKey(id);
		}

		public float GetConstantValue(ArtefactConstant constant)
		{
			float value;
			return mConstants.TryGetValue(constant, out value) ? value : 0f;
		}

		private sealed class ArtefactData : IArtefactData
		{
			private readonly List<LevelData> mLevels = new List<LevelData>();

			public ArtefactData(StorageFolder folder)
			{
				Id = short.Parse(folder.GetItemAsString("Id"), NumberStyles.Integer, CultureInfo.InvariantCulture);
				Tag = folder.GetItemAsString("Tag", folder.Name);
				Type = (ArtefactType)Enum.Parse(typeof(ArtefactType), folder.GetItemAsString("Type", "Battle"));
				Rarity = (ArtefactRarity)Enum.Parse(typeof(ArtefactRarity), folder.GetItemAsString("Rarity", "Common"));
				Category = (ArtefactCategories)Enum.Parse(typeof(ArtefactCategories), folder.GetItemAsString("Category", "Attack"));
				ShardItemId = (short)folder.GetItemAsInt("ShardItemId");
				StorageFolder levels = folder.GetFolder("Levels");
				if (levels != null)
				{
					foreach (StorageItem item in levels.Items)
					{
						var level = item as StorageFolder;
						if (level != null)
							mLevels.Add(new LevelData(mLevels.Count + 1, level));
					}
				}
			}

			public short Id { get; private set; }
			public ArtefactType Type { get; private set; }
			public ArtefactRarity Rarity { get; private set; }
			public ArtefactCategories Category { get; private set; }
			public string Tag { get; private set; }
			public short ShardItemId { get; private set; }

			public int Levels
			{
				get { return mLevels.Count; }
			}

			public IArtefactLevelData GetLevelData(int level)
			{
				return level >= 1 && level <= mLevels.Count ? mLevels[level - 1] : null;
			}

			public void GetBuffs(int level, ref List<IBuffData> buffs)
			{
				LevelData data = level >= 1 && level <= mLevels.Count ? mLevels[level - 1] : null;
				if (data != null)
					buffs.AddRange(data.Buffs);
			}
		}

		private sealed class LevelData : IArtefactLevelData
		{
			public readonly List<IBuffData> Buffs = new List<IBuffData>();

			public LevelData(int level, StorageFolder folder)
			{
				Level = level;
				ShardsCount = folder.GetItemAsInt("ShardsCount");
				StorageFolder buffs = folder.GetFolder("Buffs");
				if (buffs != null)
				{
					foreach (StorageItem item in buffs.Items)
						Buffs.Add(new BuffData((Shared.Battle.Common.RpgParameter)Enum.Parse(typeof(Shared.Battle.Common.RpgParameter), item.Name), buffs.GetItemAsFloat(item.Name)));
				}
			}

			public int Level { get; private set; }
			public int ShardsCount { get; private set; }
		}

		private sealed class BuffData : IBuffData
		{
			public BuffData(Shared.Battle.Common.RpgParameter parameter, float value)
			{
				Parameter = parameter;
				Value = value;
			}

			public Shared.Battle.Common.RpgParameter Parameter { get; private set; }
			public float Value { get; private set; }
		}
	}
}
