/*
 * The project's own button control, as its callers use it: the hold, toggle and group buttons, the plus-minus
 * group, the panels' delegates and the tutorial lookups. A touch presses it, a click raises OnClick; a group or
 * toggle selects it; its images and texts take the look of its state (IMYMButtonInternal).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client.UI.PRITANOR.Buttons
{
	public class PRITANORButton : PRITANORSelectable, IMYMButtonInternal, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		public delegate void ButtonClickedEvent(PRITANORButton button);

		/// <summary>
		/// The button's own enable flag; IsInteractable also needs the groups above the button to
		/// allow interaction.
		/// </summary>
		[SerializeField]
		protected bool m_Interactable = true;

		[SerializeField]
		private ImageStyle[] _images;

		[SerializeField]
		private TextStyle[] _texts;

		/// <summary>
		/// True only while a pointer is down on an active, interactable button; it is recomputed on
		/// each pointer down and up.
		/// </summary>
		protected bool m_Pressed;

		private bool _pointerDown;

		private bool _selected;

		private PRITANORButtonState _state;

		/// <summary>
		/// The three scales default to 1; SetState picks one by state, and Normal and Disabled both
		/// take this one.
		/// </summary>
		private float _initialScale = 1f;

		private float _selectedScale = 1f;

		private float _pressedScale = 1f;

		public event ButtonClickedEvent OnClick;

		/// <summary>False while a CanvasGroup above the button forbids interaction.</summary>
		protected bool m_GroupsAllowInteraction
		{
			get { return base.IsInteractable(); }
		}

		public bool Interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				// Setting the flag redraws at once. m_Pressed keeps its value, but Refresh puts
				// Disabled first, so a button disabled while held shows Disabled.
				Refresh();
			}
		}

		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				Refresh();
			}
		}

		public ImageStyle[] Images
		{
			get { return _images; }
			set { _images = value; }
		}

		public TextStyle[] Texts
		{
			get { return _texts; }
			set { _texts = value; }
		}

		public PRITANORButtonState State
		{
			get { return _state; }
		}

		public float InitialButtonScale
		{
			set { _initialScale = value; }
		}

		public float SelectedButtonScale
		{
			set { _selectedScale = value; }
		}

		public float PressedButtonScale
		{
			set { _pressedScale = value; }
		}

		public bool IsSelected()
		{
			return _selected;
		}

		public override bool IsInteractable()
		{
			return m_GroupsAllowInteraction && m_Interactable;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_pointerDown = true;
			CalculatePressed();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_pointerDown = false;
			CalculatePressed();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// OnClick is raised only through Press, which checks active and interactable again, so
			// a click on a disabled button does nothing.
			Press();
		}

		protected virtual void CalculatePressed()
		{
			m_Pressed = _pointerDown && IsActive() && IsInteractable();
			Refresh();
		}

		protected virtual void Press()
		{
			if (IsActive() && IsInteractable() && OnClick != null)
			{
				OnClick(this);
			}
		}

		public void Refresh()
		{
			// The order sets the priority: a selected button held down shows Pressed, and a
			// disabled one shows Disabled whether it is pressed or selected.
			if (!IsInteractable())
				SetState(PRITANORButtonState.Disabled);
			else if (m_Pressed)
				SetState(PRITANORButtonState.Pressed);
			else if (_selected)
				SetState(PRITANORButtonState.Selected);
			else
				SetState(PRITANORButtonState.Normal);
		}

		public void SetState(PRITANORButtonState state)
		{
			_state = state;
			// Images get the state as mapped by GetCorrespondingImageState, which a subclass may
			// override; texts always get the state itself.
			PRITANORButtonState imageState = GetCorrespondingImageState(state);
			if (_images != null)
			{
				foreach (ImageStyle image in _images)
					image.Apply(imageState);
			}
			if (_texts != null)
			{
				foreach (TextStyle text in _texts)
					text.Apply(state);
			}
			// For example, with _pressedScale 0.9 and _selectedScale 1.1, Pressed scales the
			// button to 0.9 and Selected to 1.1, while Normal and Disabled use _initialScale; z
			// stays 1.
			float scale = state == PRITANORButtonState.Pressed ? _pressedScale : (state == PRITANORButtonState.Selected ? _selectedScale : _initialScale);
			transform.localScale = new Vector3(scale, scale, 1f);
		}

		protected virtual PRITANORButtonState GetCorrespondingImageState(PRITANORButtonState state)
		{
			return state;
		}

		PRITANORButtonState IMYMButtonInternal.GetCorrespondingImageState(PRITANORButtonState state)
		{
			// The interface member passes through to the overridable one, so callers using
			// IMYMButtonInternal see a subclass's mapping.
			return GetCorrespondingImageState(state);
		}

		/// <summary>True when none of the button's image or text styles shows the graphic.</summary>
		public bool IgnoresVisibleElement(Graphic graphic)
		{
			// Compares by reference, so a null graphic matches a style whose Image or Text is
			// unset, and the method then returns false.
			if (_images != null)
			{
				foreach (ImageStyle image in _images)
				{
					if (image.Image == graphic)
						return false;
				}
			}
			if (_texts != null)
			{
				foreach (TextStyle text in _texts)
				{
					if (text.Text == graphic)
						return false;
				}
			}
			return true;
		}
	}
}
