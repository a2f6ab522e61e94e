using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI
{
	/// <summary>
	/// The tooltip window's view: its title, its description and the tap that closes it.
	/// </summary>
	public class TooltipView : View
	{
		[SerializeField]
		private TextMeshProUGUI _lblTitle;
		[SerializeField]
		private TextMeshProUGUI _lblDescription;
		[SerializeField]
		private UIButtonView _btnClose;

		public UIButtonView BtnClose { get { return _btnClose; } }

		public void SetContent(string title, string description)
		{
			_lblTitle.text = title;
			_lblDescription.text = description;
		}
	}
}
