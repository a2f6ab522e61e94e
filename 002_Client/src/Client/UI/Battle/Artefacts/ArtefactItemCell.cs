/*
 * Displays one artefact entry in a scrolling picker list. The cell shows either a spark icon or a
 * battle artefact icon, a level label, and active, locked, selection and recommended markers, all
 * set through write-only properties by whoever fills the list. A click is reported through
 * OnCellClicked, but only while the cell is shown: Show subscribes to the button command and Hide
 * removes that subscription. Calls to Show and Hide must alternate, or the handler is attached
 * twice and one click fires OnCellClicked twice.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UISystem;

namespace Client.UI.Battle.Artefacts
{
	public sealed class ArtefactItemCell : UIScrollViewCell
	{
		[SerializeField]
		private UIButtonView buttonView;

		[SerializeField]
		private Image sparkIcon;

		[SerializeField]
		private Image battleArtefactIcon;

		[SerializeField]
		private TMPro.TextMeshProUGUI levelText;

		[SerializeField]
		private Image activeIcon;

		[SerializeField]
		private Image lockedIcon;

		[SerializeField]
		private Image selectionIcon;

		[SerializeField]
		private Image recommendedIcon;

		/// <summary>
		/// Starts as an empty delegate, so a click with no listener does not throw a null
		/// reference.
		/// </summary>
		public Action<ArtefactItemCell> OnCellClicked = delegate
		{
		};

		/// <summary>
		/// Tint for icons in every state except Available, which resets them to white.
		/// </summary>
		public Color DisabledColor = Color.gray;

		public int Index
		{
			get;
			set;
		}

		public int DescID
		{
			get;
			set;
		}

		public override void Show(int priority)
		{
			base.Show(priority);
			buttonView.Command.Clicked += Command_Clicked;
		}

		public override void Hide()
		{
			base.Hide();
			buttonView.Command.Clicked -= Command_Clicked;
		}

		/// <summary>
		/// Only one of the two images is visible at a time. The hidden image's sprite is set to
		/// null, so it never keeps an icon from an earlier row.
		/// </summary>
		public void SetIcon(Sprite icon, bool isSpark)
		{
			sparkIcon.gameObject.SetActive(isSpark);
			battleArtefactIcon.gameObject.SetActive(!isSpark);
			if (isSpark)
			{
				sparkIcon.sprite = icon;
				battleArtefactIcon.sprite = null;
			}
			else
			{
				battleArtefactIcon.sprite = icon;
				sparkIcon.sprite = null;
			}
		}

		public bool IsSelected
		{
			set
			{
				selectionIcon.enabled = value;
			}
		}

		public bool IsRecommended
		{
			set
			{
				recommendedIcon.enabled = value;
			}
		}

		public int Level
		{
			set
			{
				// The number is turned into display text by Constants.GetLevelAsLocalizedString,
				// not written out directly.
				levelText.text = Constants.GetLevelAsLocalizedString(value);
			}
		}

		public ArtefactItemState State
		{
			set
			{
				// Each case sets the level label, active marker, locked marker and icon tint. A
				// value outside these four cases leaves the cell as it was. Active icons are
				// tinted with DisabledColor like Unavailable and WrongType; only Available uses
				// white. The level label is hidden only for Unavailable, where the locked marker
				// is shown.
				switch (value)
				{
				case ArtefactItemState.Unavailable:
					levelText.gameObject.SetActive(false);
					activeIcon.gameObject.SetActive(false);
					lockedIcon.gameObject.SetActive(true);
					battleArtefactIcon.color = (sparkIcon.color = DisabledColor);
					break;
				case ArtefactItemState.WrongType:
					levelText.gameObject.SetActive(true);
					activeIcon.gameObject.SetActive(false);
					lockedIcon.gameObject.SetActive(false);
					battleArtefactIcon.color = (sparkIcon.color = DisabledColor);
					break;
				case ArtefactItemState.Active:
					levelText.gameObject.SetActive(true);
					activeIcon.gameObject.SetActive(true);
					lockedIcon.gameObject.SetActive(false);
					battleArtefactIcon.color = (sparkIcon.color = DisabledColor);
					break;
				case ArtefactItemState.Available:
					levelText.gameObject.SetActive(true);
					activeIcon.gameObject.SetActive(false);
					lockedIcon.gameObject.SetActive(false);
					battleArtefactIcon.color = (sparkIcon.color = Color.white);
					break;
				}
			}
		}

		private void Command_Clicked(View button)
		{
			OnCellClicked(this);
		}
	}
}
