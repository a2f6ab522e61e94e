/*
 * A player's artefacts, reachable by enumeration, by position or by short id, with a count.
 */
using System.Collections.Generic;

namespace Shared.Battle.Artefacts
{
	public interface IPlayerArtefactsData
	{
		IEnumerable<IPlayerArtefact> Artefacts { get; }

		int ArtefactsCount { get; }

		IPlayerArtefact ArtefactAtIndex(int index);

		IPlayerArtefact ArtefactByID(short id);
	}
}
