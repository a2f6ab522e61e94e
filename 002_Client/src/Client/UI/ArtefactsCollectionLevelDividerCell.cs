/*
 * Scroll-view row that only exposes a label for a level divider.
 */
using UnityEngine;
using UISystem;
using TMPro;

namespace Client.UI
{
	public class ArtefactsCollectionLevelDividerCell : UIScrollViewCell
	{
		public TextMeshProUGUI levelLabel;
	}
}
