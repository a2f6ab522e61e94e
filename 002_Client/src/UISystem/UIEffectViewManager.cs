/*
 * Serializable pairs linking a renderer or a canvas to a sorting order offset, so Unity can store
 * them as fields.
 */
using System;
using UnityEngine;

namespace UISystem
{
	[Serializable]
	public struct EffectStruct
	{
		public Renderer Renderer;
		public int SortingOffset;
	}
	
	[Serializable]
	public struct CanvasStruct
	{
		public Canvas Canvas;
		public int SortingOffset;
	}
}
