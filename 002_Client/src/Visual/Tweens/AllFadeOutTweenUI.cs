/*
 * Fades renderers, particle systems and TextMesh Pro texts under this object in step with the
 * FXUITween base. Start captures renderer colours, each text's alpha, and each particle system's
 * start colour and emission state; the hooks do nothing before that. While running, every
 * LateUpdate writes alpha = original alpha × (1 - NormalizedTime) to each target, so at
 * NormalizedTime 0.25 an alpha of 0.8 becomes 0.6. Reset clears renderer overrides and restores
 * colours, emission and text alpha.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;

	[AddComponentMenu("FXTween/All Fade Out UI")]
	public class AllFadeOutTweenUI : FXUITween
	{
		public bool TurnOffEmission = true;

		private Renderer[] cachedRenderers;
		private Material[] materials;
		private Color[] initialMaterialColors;
		private MaterialPropertyBlock[] propertyBlocks;
		private TMPro.TextMeshPro[] texts;

		private ParticleSystem[] particleSystems;
		private Color[] initialParticleSystemColors;

		private float[] initialTextAlpha;
		private bool[] initialEmissions;

		private int colorID;
		private bool mInitialized = false;

		private void Start()
		{
			this.colorID = Shader.PropertyToID("_Color");

			this.cachedRenderers = GetComponentsInChildren<Renderer>(true);
			this.materials = new Material[cachedRenderers.Length];
			this.initialMaterialColors = new Color[cachedRenderers.Length];
			this.propertyBlocks = new MaterialPropertyBlock[cachedRenderers.Length];

			for (int i = 0; i < cachedRenderers.Length; ++i)
			{
				materials[i] = cachedRenderers[i].sharedMaterial;
				// Colours are captured only for materials that have _Color; the others keep the
				// default colour with every channel at zero.
				if (materials[i].HasProperty("_Color"))
				{
					initialMaterialColors[i] = materials[i].color;
				}

				propertyBlocks[i] = new MaterialPropertyBlock();
			}

			// Texts are collected with includeInactive, so texts that are inactive at Start are
			// also faded and restored.
			this.texts = GetComponentsInChildren<TMPro.TextMeshPro>(true);
			this.initialTextAlpha = new float[texts.Length];
			for (int i = 0; i < texts.Length; ++i)
			{
				initialTextAlpha[i] = texts[i].alpha;
			}

			this.particleSystems = GetComponentsInChildren<ParticleSystem>(true);
			this.initialParticleSystemColors = new Color[particleSystems.Length];
			this.initialEmissions = new bool[particleSystems.Length];

			for (int i = 0; i < particleSystems.Length; ++i)
			{
				initialParticleSystemColors[i] = particleSystems[i].main.startColor.color;
				initialEmissions[i] = particleSystems[i].emission.enabled;
			}

			mInitialized = true;
		}

		protected override void lateUpdateTween()
		{
			if (!mInitialized)
			{
				return;
			}

			for (int i = 0; i < cachedRenderers.Length; ++i)
			{					
				cachedRenderers[i].GetPropertyBlock(propertyBlocks[i]);
				Vector4 originColor;
				// With no overrides yet, the base colour is read from the shared material, or is
				// fully transparent black when it lacks _Color. Once the block holds values, the
				// colour captured at Start is the base, so alpha does not compound between frames.
				if (propertyBlocks[i].isEmpty)
				{
					if(materials[i].HasProperty("_Color"))
						originColor = materials[i].color;
					else
						originColor = new Vector4(0, 0, 0, 0);
				}
				else
				{
					originColor = initialMaterialColors[i];
				}
				propertyBlocks[i].SetColor(colorID,
				                           new Color(originColor.x,
				                                     originColor.y,
				                                     originColor.z,
				                                     originColor.w * (1 - this.NormalizedTime)));
				cachedRenderers[i].SetPropertyBlock(propertyBlocks[i]);
			}		

			for (int i = 0; i < particleSystems.Length; ++i)
			{
				var main = particleSystems[i].main;
				var colorMinMax = main.startColor;
				// Only alpha is recomputed from the value captured at Start; the current r, g and
				// b are kept. The edited struct is written back to apply it.
				colorMinMax.color = new Color(colorMinMax.color.r, colorMinMax.color.g, colorMinMax.color.b, 
					initialParticleSystemColors[i].a * (1 - this.NormalizedTime));
				main.startColor = colorMinMax;
			}

			for (int i = 0; i < texts.Length; ++i)
			{
				// Text alpha is scaled from the alpha captured at Start each frame;
				// resetTween restores the alpha captured at Start.
				texts[i].alpha = initialTextAlpha[i] * (1f - NormalizedTime);
			}
		}

		protected override void startTween()
		{
			if (mInitialized && TurnOffEmission)
			{
				for (int i = 0; i < particleSystems.Length; ++i)
				{
					// The emission module is fetched fresh and disabled through it, which affects
					// the live system.
					var emission = particleSystems[i].emission;
					emission.enabled = false;
				}
			}
		}

		protected override void resetTween()
		{
			if (mInitialized)
			{
				for (int i = 0; i < cachedRenderers.Length; ++i)
				{			
					// Null removes the overrides, so the shared material shows again.
					cachedRenderers[i].SetPropertyBlock(null);
				}
				for (int i = 0; i < particleSystems.Length; ++i)
				{
					var main = particleSystems[i].main;
					var colorMinMax = main.startColor;
					colorMinMax.color = initialParticleSystemColors[i];
					main.startColor = colorMinMax;
					// Emission is restored to the state captured at Start, not simply enabled.
					var emission = particleSystems[i].emission;
					emission.enabled = initialEmissions[i];
				}

				for (int i = 0; i < texts.Length; ++i)
				{
					texts[i].alpha = initialTextAlpha[i];
				}
			}
		}
	}
}
