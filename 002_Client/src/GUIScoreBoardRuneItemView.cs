/*
 * Shows one rune icon loaded from a sprite path and tinted. A null or empty path leaves the icon
 * unchanged.
 */
using Client;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

public class GUIScoreBoardRuneItemView : View
{
	[SerializeField] private Image icon;

	public void Setup(string iconPath, Color iconColor)
	{
		if (!string.IsNullOrEmpty(iconPath))
		{
			icon.sprite = ResourceSystem.Instance.LoadAsset<Sprite>(iconPath);
			icon.color = iconColor;
		}
	}
}
