/*
 * The design data of a spark, as a battle result's artefact names it (BattleResultArtefactInfo);
 * nothing reads one, so it has no members.
 */
namespace Shared.CommonData
{
	public interface ISparkData
	{
	}
}
