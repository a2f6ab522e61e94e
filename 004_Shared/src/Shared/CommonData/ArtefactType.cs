/*
 * The two kinds of artefact a player takes into battle; one byte on the wire.
 */
namespace Shared.CommonData
{
	public enum ArtefactType : byte
	{
		Battle,
		Spark,
		SPARK = Spark,
	}
}
