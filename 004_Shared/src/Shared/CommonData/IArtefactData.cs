/*
 * The design data of one artefact: its id, type, rarity, category and tag (which the localization
 * keys of its name and description are made from), the inventory item of its shards, and its
 * levels (1..Levels), each with the shards it takes to reach and the buffs it gives.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public interface IArtefactData
	{
		short Id { get; }
		ArtefactType Type { get; }
		ArtefactRarity Rarity { get; }
		ArtefactCategories Category { get; }
		string Tag { get; }
		short ShardItemId { get; }

		/// <summary>
		/// The highest level.
		/// </summary>
		int Levels { get; }

		/// <summary>
		/// Null for a level the artefact has not.
		/// </summary>
		IArtefactLevelData GetLevelData(int level);

		/// <summary>
		/// Adds the buffs of the level to buffs.
		/// </summary>
		void GetBuffs(int level, ref List<IBuffData> buffs);
	}

	public interface IArtefactLevelData
	{
		int Level { get; }
		int ShardsCount { get; }
	}

	/// <summary>
	/// One stat of the unit an artefact's level raises by Value.
	/// </summary>
	public interface IBuffData
	{
		Shared.Battle.Common.RpgParameter Parameter { get; }
		float Value { get; }
	}

	/// <summary>
	/// The tabs of the artefacts collection.
	/// </summary>
	public enum ArtefactCategories : byte
	{
		Attack,
		Defense,
		Jungles,
		Utility,
	}
}
