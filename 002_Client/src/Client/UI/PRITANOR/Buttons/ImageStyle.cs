/*
 * How one of a button's images looks in each state (IMYMButtonInternal.Images), as TextStyle does
 * for its text: a state's sprite, whether the image shows, and its scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI.PRITANOR.Buttons
{
	[Serializable]
	public struct ImageStyle
	{
		public Image Image;
		public ImageState NormalState;
		public ImageState PressedState;
		public ImageState DisabledState;
		public ImageState SelectedState;

		public void Apply(PRITANORButtonState state)
		{
			if (Image != null)
			{
				ImageState imageState;
				switch (state)
				{
				case PRITANORButtonState.Selected:
					imageState = SelectedState;
					break;
				case PRITANORButtonState.Pressed:
					imageState = PressedState;
					break;
				case PRITANORButtonState.Disabled:
					imageState = DisabledState;
					break;
				default:
					imageState = NormalState;
					break;
				}
				Image.sprite = imageState.Sprite;
				Image.enabled = imageState.Enabled;
				Image.transform.localScale = new Vector3(imageState.Scale, imageState.Scale, 1f);
			}
		}
	}
}
