/*
 * The design data of a spark, as a battle result's artefact names it (BattleResultArtefactInfo); no
 * file of the first commit holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.CommonData
{
	public interface ISparkData
	{
	}
}
