/*
 * Subclass of Unity's Selectable that adds no behavior.
 */
using UnityEngine.UI;

namespace Client.UI.PRITANOR.Buttons
{
	public class PRITANORSelectable : Selectable
	{
		public PRITANORSelectable()
		{
		}
	}
}
