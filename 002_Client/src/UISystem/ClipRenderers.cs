using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
	#if UNITY_EDITOR
	[RequireComponent(typeof(Renderer))]
	#endif
	internal sealed class ClipRenderers : MonoBehaviour
	{
		/// <summary>
		/// Enable updating this mask in realtime. Disable it only if you want to move clipped renderer manually.
		/// </summary>
		[SerializeField]
		private bool _isRealtime;

		[SerializeField]
		private Renderer[] _renderers;

		private const string MASKING_RECT_PROPERTY = "_ScreenRect";
		private const string MASKING_ON_PROPERTY = "_ScreenRectMaskOn";
		
		private static int MASKING_RECT_PROPERTY_ID = Shader.PropertyToID(MASKING_RECT_PROPERTY);
		private static int MASKING_ON_PROPERTY_ID = Shader.PropertyToID(MASKING_ON_PROPERTY);

		private RectMask2D _cachedRectMask2D;
		private Canvas _cachedCanvas;
		private MaterialPropertyBlock propertyBlock;
		private static Vector3[] worldCorners;

		private void Awake()
		{
			propertyBlock = new MaterialPropertyBlock();
		}

		private void OnEnable()
		{
			UpdateRectMask();
		}

		private void Update()
		{
			if (_isRealtime)
			{
				UpdateMask();
			}
		}

		private void OnDisable()
		{
			SetRectMask2D(null);
		}

		private void OnTransformParentChanged()
		{
			UpdateRectMask();
		}

		private void UpdateRectMask()
		{
			var newRectMask = GetComponentInParent<RectMask2D>();
			SetRectMask2D(newRectMask);
		}

		private void SetRectMask2D(RectMask2D newCachedRectMask2D)
		{
			if (newCachedRectMask2D != _cachedRectMask2D)
			{
				_cachedRectMask2D = newCachedRectMask2D;
				if (_cachedRectMask2D != null)
				{
					_cachedCanvas = _cachedRectMask2D.GetComponentInParent<Canvas>();
				}
				UpdateMask();
			}
		}

		private void UpdateMask()
		{
			if (_cachedRectMask2D != null && _cachedRectMask2D.enabled && _cachedCanvas != null)
			{
				Rect screenRect = RectTransformRectInUISpace(_cachedRectMask2D.rectTransform, _cachedCanvas);
				if (_renderers != null)
				{
					foreach (var r in _renderers)
					{
						EnableMasking(r, screenRect);
					}
				}
			}
			else
			{
				if (_renderers != null)
				{
					foreach (var r in _renderers)
					{
						DisableMasking(r);
					}
				}
			}
		}

		private Rect RectTransformRectInUISpace(RectTransform rt, Canvas canvas)
		{
			if (worldCorners == null)
			{
				worldCorners = new Vector3[4];
			}
			rt.GetWorldCorners(worldCorners);

			var min = canvas.worldCamera.WorldToViewportPoint(worldCorners[0]);
			var max = canvas.worldCamera.WorldToViewportPoint(worldCorners[2]);

			var outRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
			return outRect;
		}

		private void EnableMasking(Renderer renderer, Rect screenRect)
		{
			if (renderer == null)
			{
				return;
			}
			foreach (var material in renderer.materials)
			{
				if (material != null)
				{
					material.SetFloat(MASKING_ON_PROPERTY_ID, 1);
					material.SetVector(MASKING_RECT_PROPERTY_ID, new Vector4(screenRect.xMin, screenRect.yMin, screenRect.xMax, screenRect.yMax));
				}
			}
		}

		private void DisableMasking(Renderer renderer)
		{
			if (renderer != null)
			{
				foreach (var material in renderer.materials)
				{
					if (material != null)
					{
						material.SetFloat(MASKING_ON_PROPERTY_ID, 0);
					}
				}
			}
		}

	}
}
