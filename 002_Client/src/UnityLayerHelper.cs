/*
 * Names fixed Unity layer indices and adds a GameObject extension that sets a layer on the object
 * and, by default, on every descendant through recursion.
 */
using UnityEngine;

public static class UnityLayerHelper
{
	public const int UI = 5;
	public const int SHADOWS = 8;
	public const int UI_EFFECTS = 9;
	public const int POSTPROCESS = 10;
	public const int DISTORTION = 11;
	public const int UI_BLOCKER = 12;
	public const int GET_HERO = 13;

	public static void SetLayer(this GameObject go, int layer, bool isRecursive = true)
	{
		go.layer = layer;
		if (!isRecursive)
		{
			return;
		}

		var tr = go.transform;
		for (int i = 0, c = tr.childCount; i < c; ++i)
		{
			var child = tr.GetChild(i);
			SetLayer(child.gameObject, layer);
		}
	}
}
