/*
 * Stand-in for the Unity engine (not the engine): AnimationCurve as a list of keys (time, value)
 * evaluated by straight lines between them (Unity's default tangents smooth it; nothing is drawn
 * here), the first or last key's value outside them.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		private readonly List<Vector2> mKeys = new List<Vector2>();

		public int AddKey(float time, float value)
		{
			int index = 0;
			while (index < mKeys.Count && mKeys[index].x < time)
				index++;
			mKeys.Insert(index, new Vector2(time, value));
			return index;
		}

		public float Evaluate(float time)
		{
			if (mKeys.Count == 0)
				return 0f;
			if (time <= mKeys[0].x)
				return mKeys[0].y;
			for (int i = 1; i < mKeys.Count; i++)
			{
				if (time <= mKeys[i].x)
				{
					Vector2 a = mKeys[i - 1], b = mKeys[i];
					return b.x == a.x ? b.y : a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x);
				}
			}
			return mKeys[mKeys.Count - 1].y;
		}
	}
}
