/*
 * The tooltip window (TooltipsController shows it): a title and a description (a localization
 * term or the text itself; the parameters fill its {0}, {1}...) beside its anchor. A tooltip shown
 * while held closes when the finger is lifted (its owner hides it); another one stays until it is
 * tapped. OnHide asks the owner's controller to hide it.
 */
using System;
using UISystem;
using UnityEngine;

namespace Client.UI
{
	public class TooltipController : BaseWindowController
	{
		private string mTitle;
		private string mDescription;
		private bool mActiveOnHold;

		public Action OnHide;

		public TooltipController() : base(null, UISystem.Constants.WindowType.Tooltip)
		{
		}

		private TooltipView LocalView
		{
			get { return View as TooltipView; }
		}

		public RectTransform Anchor { get; private set; }

		public TooltipPositionSide Side { get; private set; }

		public float Width { get; private set; }

		public void SetContent(string title, string description, RectTransform anchor, float width, TooltipPositionSide defaultSide, bool activeOnHold, string[] parameters)
		{
			mTitle = title != null ? I2.Loc.ScriptLocalization.GetUseKeyIfEmpty(title) : string.Empty;
			mDescription = description != null ? I2.Loc.ScriptLocalization.GetUseKeyIfEmpty(description) : string.Empty;
			if (parameters != null && parameters.Length > 0)
				mDescription = StringUtil.SafeFormat(mDescription, parameters);
			Anchor = anchor;
			Width = width;
			Side = defaultSide;
			mActiveOnHold = activeOnHold;
			if (IsActive())
				LocalView.SetContent(mTitle, mDescription);
		}

		public override void OnWindowWillShow()
		{
			base.OnWindowWillShow();
			LocalView.SetContent(mTitle, mDescription);
			LocalView.BtnClose.gameObject.SetActive(!mActiveOnHold);
			LocalView.BtnClose.Command.Clicked += OnCloseClick;
		}

		public override void OnWindowWillHide()
		{
			LocalView.BtnClose.Command.Clicked -= OnCloseClick;
			base.OnWindowWillHide();
		}

		/// <summary>
		/// Nothing is animated here: the tooltip goes at once.
		/// </summary>
		public void HideAnimated()
		{
			if (OnHide != null)
				OnHide();
		}

		private void OnCloseClick(View sender)
		{
			HideAnimated();
		}
	}
}
