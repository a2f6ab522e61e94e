/*
 * Stand-in for the Unity engine (not the engine): what clipping renderers to a UI mask calls
 * (UISystem.ClipRenderers, GridLayoutGroupCellSize). A RectMask2D only marks the rectangle that clips
 * (nothing is drawn); a rectangle's corners and edges, a RectTransform's corners in the world, the
 * camera a canvas renders through, a point in a camera's viewport (as WorldToScreenPoint, the point
 * it is given: there is no screen), material properties set by their id.
 */
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public partial struct Rect
	{
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 size { get { return new Vector2(width, height); } }
	}

	public sealed partial class RectTransform
	{
		/// <summary>The rectangle's corners in world space: bottom left, top left, top right, bottom right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			Vector3 scale = lossyScale;
			Vector3[] local =
			{
				new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMin, r.yMax, 0f),
				new Vector3(r.xMax, r.yMax, 0f), new Vector3(r.xMax, r.yMin, 0f),
			};
			for (int i = 0; i < 4; i++)
				fourCornersArray[i] = position + rotation * Vector3.Scale(scale, local[i]);
		}
	}

	public sealed partial class Canvas
	{
		[SerializeField] private Camera m_Camera;

		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
	}

	public partial class Camera
	{
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			return position;
		}
	}

	public partial class Shader
	{
		internal static string NameOf(int id)
		{
			lock (sIds)
			{
				foreach (var pair in sIds)
				{
					if (pair.Value == id)
						return pair.Key;
				}
				return "#" + id;
			}
		}
	}

	public partial class Material
	{
		public void SetFloat(int nameID, float value)
		{
			SetFloat(Shader.NameOf(nameID), value);
		}

		public void SetVector(int nameID, Vector4 vector)
		{
			SetVector(Shader.NameOf(nameID), vector);
		}
	}
}

namespace UnityEngine.UI
{
	public class RectMask2D : UIBehaviour
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}
