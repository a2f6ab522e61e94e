/*
 * The design data of all artefacts: each artefact's description by its id or by its shard item,
 * those of a category, and the tuning constants of the artefact ranking.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public interface IArtefactsDescriptions
	{
		IEnumerable<IArtefactData> AllArtefacts { get; }

		/// <summary>
		/// Null when no artefact has the id.
		/// </summary>
		IArtefactData GetDescription(short id);

		/// <summary>
		/// The artefact whose shards are the item; null when none.
		/// </summary>
		IArtefactData GetDescriptionByShard(short shardItemId);

		IEnumerable<IArtefactData> GetArtefactsWithCategory(ArtefactCategories category);

		/// <summary>
		/// Whether the artefact may be taken into battle: it is described.
		/// </summary>
		bool IsArtefactEnabled(short id);

		float GetConstantValue(ArtefactConstant constant);
	}
}
