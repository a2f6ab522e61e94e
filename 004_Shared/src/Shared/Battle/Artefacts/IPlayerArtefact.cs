/*
 * One owned artefact: a short descriptor id and a byte level, so the level lies within 0–255.
 */
namespace Shared.Battle.Artefacts
{
	public interface IPlayerArtefact
	{
		short DescId { get; }

		byte Level { get; }
	}
}
