/*
 * The design data of all artefacts: each artefact's description by its id, and the tuning
 * constants of the artefact ranking.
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

		float GetConstantValue(ArtefactConstant constant);
	}
}
