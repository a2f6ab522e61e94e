/*
 * Keeps a text colour for each button state and writes the colour for a given state to a
 * TextMeshPro label.
 */
using System;
using UnityEngine;
using TMPro;

namespace Client.UI.PRITANOR.Buttons
{
	[Serializable]
	public struct TextStyle
	{
		public TextMeshProUGUI Text;
        public bool ChangeColor;
		public TextState NormalState;
		public TextState PressedState;
		public TextState DisabledState;
		public TextState SelectedState;

		public TextStyle(TextMeshProUGUI text, Material initialMaterial)
		{
			Text = text;
			ChangeColor = false;
			TextState textState = new TextState
			{
				Color = text.color
			};
			// All four states start from the label's current colour, and ChangeColor starts false,
			// so Apply changes nothing until it is enabled.
			NormalState = (PressedState = (DisabledState = (SelectedState = textState)));
		}

		public void FillState(PRITANORButtonState state, TextMeshProUGUI text)
		{
			switch (state)
			{
			case PRITANORButtonState.Selected:
				SelectedState.Color = text.color;
				break;
			case PRITANORButtonState.Disabled:
				DisabledState.Color = text.color;
				break;
			case PRITANORButtonState.Pressed:
				PressedState.Color = text.color;
				break;
			// Any state other than Selected, Disabled or Pressed is stored as the normal colour.
			default:
				NormalState.Color = text.color;
				break;
			}
		}

		public void Apply(PRITANORButtonState state)
		{
			// A style without a label is ignored; colours are written only when ChangeColor is
			// set.
			if (Text != null)
			{
				TextState textState;
				switch (state)
				{
				case PRITANORButtonState.Selected:
					textState = SelectedState;
					break;
				case PRITANORButtonState.Pressed:
					textState = PressedState;
					break;
				case PRITANORButtonState.Disabled:
					textState = DisabledState;
					break;
				default:
					textState = NormalState;
					break;
				}
				if (ChangeColor)
				{
					Text.color = textState.Color;
				}		
			}
		}
	}
}
