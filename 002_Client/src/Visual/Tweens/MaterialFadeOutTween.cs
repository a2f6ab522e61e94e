/*
 * Fades the alpha of this object's renderer over the FXUITween run by writing _Color through a
 * property block. Reset clears the block, so the material's own colour shows again.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;

	[RequireComponent(typeof(Renderer))]
	[AddComponentMenu("FXTween/Material Fade Out")]
	public class MaterialFadeOutTween : FXUITween
	{
		private Material material;
		private Renderer cachedRenderer;
		private int colorID;

		private MaterialPropertyBlock propertyBlock;

		private void Awake()
		{
			this.cachedRenderer = this.GetComponent<Renderer>();
			if (cachedRenderer != null)
			{
				this.colorID = Shader.PropertyToID("_Color");
				this.propertyBlock = new MaterialPropertyBlock();

				// Reading material gives this renderer its own material instance, whose colour
				// then serves as the unchanging base.
				this.material = this.cachedRenderer.material;
			}
			else
			{
				// Without a renderer the fields stay unset and both hooks skip their work.
				Log.e("MaterialFadeOutTween attached to gameObject which doesn't have Renderer {0}", this.name);
			}

		}

		protected override void lateUpdateTween()
		{
			if (this.cachedRenderer != null)
			{
				this.cachedRenderer.GetPropertyBlock(propertyBlock);
				// The base colour always comes from the material instance, so alpha does not
				// compound across frames.
				Vector4 originColor = material.color;

				this.propertyBlock.SetColor(this.colorID,
				                       new Color(originColor.x,
				                                 originColor.y,
				                                 originColor.z,
				                                 originColor.w * (1 - this.NormalizedTime)));
				this.cachedRenderer.SetPropertyBlock(this.propertyBlock);
			}
		}

		protected override void resetTween()
		{
			if (this.cachedRenderer != null)
			{
				this.cachedRenderer.SetPropertyBlock(null);
			}
		}
	}
}
