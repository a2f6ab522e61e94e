/*
 * An ability an artefact gives: the localization keys of its title and its description, and the
 * id of its icon (a GUI resource).
 */
namespace Shared.CommonData
{
	public interface IArtefactAbility
	{
		void GetAbilityInfo(out string title, out string description, out ushort iconId);
	}
}
