/*
 * A map's setting for one artefact: whether players may take it into a battle on that map.
 */
namespace Shared.Battle
{
	public class ArtefactSetting
	{
		public short DescId { get; set; }

		public bool Enabled { get; set; }
	}
}
