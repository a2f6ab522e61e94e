/*
 * The design data of a spark artefact (ArtefactType.Spark): an artefact whose power is the ability
 * it gives.
 */
namespace Shared.CommonData
{
	public interface ISparkArtefactData : IArtefactData
	{
		IArtefactAbility Spark { get; }
	}
}
