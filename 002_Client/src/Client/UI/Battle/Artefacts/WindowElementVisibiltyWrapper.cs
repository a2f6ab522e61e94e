/*
 * Adapts a pair of show/hide and highlight callbacks to IVisibilityElement, identified by a
 * HUDElement value. It keeps a highlighted flag, so turning the highlight on or off twice in a row
 * does nothing the second time. The stop-highlight callback passed in with a highlight runs once,
 * when the highlight ends. Either setter may be null and is then skipped.
 */
using System;
using Client.Visual.Controllers;
using Shared.Battle;

namespace Client.UI.Battle.Artefacts
{
	public class WindowElementVisibiltyWrapper : IVisibilityElement
	{
		private bool _highlighted;

		private Action<bool> _setElementVisibility;

		private Action<bool> _setHighlightVisibility;

		private Action _dehighlightCallback = delegate
		{
		};

		private HUDElement _identifier;

		HUDElement IVisibilityElement.Identifier
		{
			get
			{
				return _identifier;
			}
		}

		public WindowElementVisibiltyWrapper(HUDElement identifier, Action<bool> setElementVisibility, Action<bool> setHighlightVisibility)
		{
			_setElementVisibility = setElementVisibility;
			_setHighlightVisibility = setHighlightVisibility;
			_identifier = identifier;
		}

		void IVisibilityElement.ShowElement()
		{
			if (_setElementVisibility != null)
			{
				_setElementVisibility(true);
			}
		}

		void IVisibilityElement.HideElement()
		{
			if (_setElementVisibility != null)
			{
				_setElementVisibility(false);
			}
		}

		void IVisibilityElement.HightlightElement(Action onStopHighLight)
		{
			// The callback is stored even when already highlighted. A newer callback replaces the
			// earlier one, and the earlier one is never called.
			_dehighlightCallback = onStopHighLight;
			if (_highlighted)
			{
				return;
			}
			if (_setHighlightVisibility != null)
			{
				_setHighlightVisibility(true);
			}
			_highlighted = true;
		}

		void IVisibilityElement.HightlightOffElement()
		{
			Deselect();
		}

		/// <summary>
		/// Does nothing unless highlighted. Otherwise it hides the highlight and calls the stored
		/// callback once. It then resets the callback to a no-op, so a later Deselect cannot call
		/// it again.
		/// </summary>
		public void Deselect()
		{
			if (!_highlighted)
			{
				return;
			}
			if (_setHighlightVisibility != null)
			{
				_setHighlightVisibility(false);
			}
			_dehighlightCallback();
			_dehighlightCallback = delegate
			{
			};
			_highlighted = false;
		}
	}
}
