/*
 * Combines the player's level, the static shard and artefact config, and the user's owned artefact
 * (null when not owned) into one view model. The constructor sorts it into a slot state once. The
 * panel and collection views read that state and call the helpers for shard thresholds, buff lists
 * per level and ability text. playerCurrencies and upgradeCurrencies are not set here, and
 * IsEnoughMoneyForUpgrade needs both.
 */
using System.Collections.Generic;
using Shared.CommonData;
using Client.CoreLoop;
using Shared.Meta;
using TMPro;
using static Shared.Battle.Common;
using UnityEngine;

namespace Client.UI
{
	public class ArtefactViewData
	{
		/// <summary>
		/// Target level used for the shard threshold when the user owns no artefact.
		/// </summary>
		private const byte BASE_TARGET_LEVEL = 2;

		public Currencies playerCurrencies;
		public Currencies upgradeCurrencies;
		
		public ArtefactViewData(int curentPlayerLevel, IArtefactShardItemData shardData, IArtefactData artefactData, IArtefact userArtefactData)
		{
			this.curentPlayerLevel = curentPlayerLevel;
			this.shardData = shardData;
			this.artefactData = artefactData;
			this.userArtefactData = userArtefactData;

			// Checks run in this order, so an owned artefact is still Locked while the player
			// level is below the shard's minimum. Example: at level 3 of 5, with 20 shards needed
			// for level 4, the state is CanUpgrade at 20 shards and InProgress at 19.
			if (curentPlayerLevel < shardData.MinAccountLevel)
			{
				currentState = ArtefactCollectionSlotViewState.Locked;
			}
			else if (userArtefactData == null)
			{
				currentState = ArtefactCollectionSlotViewState.Empty;
			}
			else if (userArtefactData.Level >= artefactData.Levels)
			{
				currentState = ArtefactCollectionSlotViewState.MaxLevel;
			}
			else if (GetMaxCountForCurrentLevel() <= userArtefactData.Count)
			{
				currentState = ArtefactCollectionSlotViewState.CanUpgrade;
			}
			else
			{
				currentState = ArtefactCollectionSlotViewState.InProgress;
			}

			SetupAbilityData();
		}

		public int curentPlayerLevel { get; private set; }
		public IArtefactShardItemData shardData { get; private set; }
		public IArtefactData artefactData { get; private set; }
		public IArtefact userArtefactData { get; private set; }

		public ArtefactCollectionSlotViewState currentState { get; private set; }
		public string abilityIconPath { get; private set; }
		public string abilityLocalizeKeyDesc { get; private set; }

		/// <summary>
		/// return false if current artefact isn't unlocked
		/// </summary>
		public bool SetupArtefactLevelLabel(TextMeshProUGUI targetLabel)
		{
			if (userArtefactData == null)
				return false;

			Color rarityColor = Constants.ARTEFACT_RARITY_TEXT_COLOR[(SparkRarity)shardData.Rarity];
			targetLabel.color = rarityColor;
			targetLabel.text = Constants.GetLevelAsLocalizedString(userArtefactData.Level);

			return true;
		}

		public int GetCurrentCount()
		{
			return userArtefactData == null ? 0 : userArtefactData.Count;
		}

		public int GetMaxCountForCurrentLevel()
		{
			int max = 0;
			// The threshold is the shard count of the next level. When that level has no data,
			// e.g. at level 5 of 5, the current level's count is used, and 0 if neither exists.
			int targetLevel = userArtefactData == null ? BASE_TARGET_LEVEL : (userArtefactData.Level + 1);
			IArtefactLevelData levelData = artefactData.GetLevelData(targetLevel);
			if (levelData == null)
				levelData = artefactData.GetLevelData(userArtefactData.Level);
			
			if (levelData != null)
				max = levelData.ShardsCount;

			return max;
		}

		public List<IBuffData> GetCurrentGradeBuffs()
		{
			List<IBuffData> buffs = new List<IBuffData>();
			// An unowned artefact shows level 1 stats.
			int currentLevel = userArtefactData == null ? 1 : userArtefactData.Level;
			artefactData.GetBuffs(currentLevel, ref buffs);
			return buffs;
		}

		public List<IBuffData> GetNextGradeBuffs()
		{
			// Null at the last level or when not owned, which turns off stat differences in the
			// panel.
			if (userArtefactData == null || userArtefactData.Level + 1 > artefactData.Levels)
				return null;
			
			List<IBuffData> buffs = new List<IBuffData>();
			int nextLevel = userArtefactData.Level + 1;
			artefactData.GetBuffs(nextLevel, ref buffs);
			return buffs;
		}

		public int GetNextGradeLevel()
		{
			// Clamped to the level count; unowned gives 1.
			return userArtefactData == null ? 1 : Mathf.Min(userArtefactData.Level + 1, artefactData.Levels);
		}

		public int GetShardsCountForCurrentLimit()
		{
			int count = 0;
			int from = GetNextGradeLevel();
			int to = artefactData.Levels;

			// Sums shard counts from the next grade level up to, but not including, the last
			// level, then subtracts owned shards. Example: owned level 2 with 4 shards and 5
			// levels sums levels 3 and 4, say 10 + 20, giving 26.
			for (int i = from; i < to; ++i)
			{
				IArtefactLevelData levelData = artefactData.GetLevelData(i);
				count += levelData.ShardsCount;
			}

			if (userArtefactData != null)
			{
				count -= userArtefactData.Count;
			}

			return count;
		}

		public bool IsSameArtefact(ArtefactViewData target)
		{
			// Compares config Ids, so two view data objects for the same artefact match.
			return target == null ? false : artefactData.Id == target.artefactData.Id;
		}

		/// <summary>
		/// Sort comparison that puts empty slots after filled ones. If this slot is empty and the
		/// target is not, it returns 1; the reverse gives -1; otherwise 0. Target must not be null.
		/// </summary>
		public int IsEmptyCompare(ArtefactViewData target)
		{
			bool isEmpty = currentState == ArtefactCollectionSlotViewState.Empty;
			bool isTargetEmpty = target.currentState == ArtefactCollectionSlotViewState.Empty;

			if (isEmpty != isTargetEmpty)
				return isTargetEmpty ? -1 : 1;

			return 0;
		}

		public bool IsEnoughMoneyForUpgrade()
		{
			return playerCurrencies != null && upgradeCurrencies != null && playerCurrencies.IsGreaterOrEqualThan(upgradeCurrencies);
		}

		private void SetupAbilityData()
		{
			// Spark artefacts take their description and icon from the spark's ability and discard
			// the title key. Other types get a description key built from the tag and no icon.
			if (artefactData.Type == ArtefactType.Spark)
			{
				ISparkArtefactData sparkData = artefactData as ISparkArtefactData;
				string titleKey;
				string descKey;
				ushort iconId;
				sparkData.Spark.GetAbilityInfo(out titleKey, out descKey, out iconId);
				abilityIconPath = ResourcesHelper.GetGuiResource(iconId);
				abilityLocalizeKeyDesc = descKey;
			}
			else//actually we can skip this check, but artefact types enum perhabs will be changed, and this code becames even more ambiguous
			{
				abilityIconPath = null;
				abilityLocalizeKeyDesc = Shared.Utils.LocalicationKeyGenerationMethods.GenerateArtefactDescriptionKey(artefactData.Tag);
			}
		}
	}
}
