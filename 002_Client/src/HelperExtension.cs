/*
 * Conversions the client's views use: a colour written as 0xRRGGBBAA, a colour as the RRGGBB hex
 * of rich-text tags, and a battle-plane vector (x, y) as a point on the ground plane (x, 0, y);
 * an object made active only when it is not, and whether a handler is among a delegate's handlers.
 */
using System;
using UnityEngine;

public static class HelperExtension
{
	public static Color ToUnityColor(this uint rgba)
	{
		return new Color(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
	}

	public static string ToRGBHex(this Color color)
	{
		Color32 c = color;
		return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
	}

	public static Vector3 ToVector3(this Geom2d.Vector vector)
	{
		return new Vector3(vector.x, 0f, vector.y);
	}

	public static void SetActiveIfNeed(this GameObject gameObject, bool active)
	{
		if (gameObject.activeSelf != active)
			gameObject.SetActive(active);
	}

	public static bool Contains<T>(this T handlers, T handler) where T : Delegate
	{
		return handlers != null && Array.IndexOf(handlers.GetInvocationList(), handler) >= 0;
	}
}
