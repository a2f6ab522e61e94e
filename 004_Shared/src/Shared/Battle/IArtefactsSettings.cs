/*
 * Exposes the battle's artefact configuration as a list of ArtefactSetting entries.
 */
using System.Collections.Generic;

namespace Shared.Battle
{
	public interface IArtefactsSettings
	{
		List<ArtefactSetting> ArtefactsData { get; }
	}
}
