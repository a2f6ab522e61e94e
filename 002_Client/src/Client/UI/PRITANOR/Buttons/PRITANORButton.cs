/*
 * The project's own button control. Only what the built code uses is here yet: the type itself,
 * which the tutorial lookups of UISystem.View and TutorialObjectCollector return.
 */
namespace Client.UI.PRITANOR.Buttons
{
	public class PRITANORButton : PRITANORSelectable
	{
	}
}
