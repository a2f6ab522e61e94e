/*
 * Byte codes for artefact requests.
 */
namespace MetaGame
{
	public enum ArtefactsSubCommand : byte
	{
		Undefined,
		max
	}
}
