/*
 * Byte-backed artefact research states: NotActive is 0, Active is 1 and Completed is 2.
 */
namespace Shared.Meta
{
	public enum ArtefactResearchStatus : byte
	{
		NotActive,
		Active,
		Started = Active,
		Completed
	}
}
