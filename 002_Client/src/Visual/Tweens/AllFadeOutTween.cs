/*
 * Fades out every renderer and particle system under this object, inactive ones included, as the
 * FXUITween base advances. Start caches the renderers, their shared materials and colours, and
 * each particle system's emission state and start colour; until then the hook methods do nothing.
 * When played, emission can be switched off so no new particles appear, then each LateUpdate
 * scales alpha by 1 minus NormalizedTime. Reset clears the property-block overrides and restores
 * particle colours and emission.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;

	[AddComponentMenu("FXTween/All Fade Out")]
	public class AllFadeOutTween : FXUITween
	{
		/// <summary>
		/// When true, startTween stops new particles from being emitted while existing ones fade.
		/// </summary>
		public bool TurnOffEmission = true;

		private Renderer[] cachedRenderers;
		private Material[] materials;
		private Color[] initialMaterialColors;
		private MaterialPropertyBlock[] propertyBlocks;

		private ParticleSystem[] particleSystems;
		private ParticleSystem.EmissionModule[] emissionModules;
		private Color[] initialParticleSystemColors;
		private bool[] initialEmissions;

		private int colorID;
		private bool mInitialized = false;

		private void Start()
		{
			// Cached once so the per-frame property-block calls avoid a string lookup.
			this.colorID = Shader.PropertyToID("_Color");

			this.cachedRenderers = GetComponentsInChildren<Renderer>(true);
			this.materials = new Material[cachedRenderers.Length];
			this.initialMaterialColors = new Color[cachedRenderers.Length];
			this.propertyBlocks = new MaterialPropertyBlock[cachedRenderers.Length];

			for (int i = 0; i < cachedRenderers.Length; ++i)
			{
				materials[i] = cachedRenderers[i].sharedMaterial;
				// A material without _Color is only logged; its entry in initialMaterialColors
				// stays at the default colour.
				if (!materials[i].HasProperty("_Color"))
				{
					Log.e("Material {0} on gameobject {1} doesn't have _Color property which is required by AllFadeOutTween. Ask FX guys about it", materials[i].name, gameObject.name);
				}
				else
				{
					initialMaterialColors[i] = materials[i].color;
				}

				// One reusable block per renderer, so per-frame writes create no new blocks.
				propertyBlocks[i] = new MaterialPropertyBlock();
			}

			this.particleSystems = GetComponentsInChildren<ParticleSystem>(true);
			this.emissionModules = new ParticleSystem.EmissionModule[particleSystems.Length];
			this.initialParticleSystemColors = new Color[particleSystems.Length];
			this.initialEmissions = new bool[particleSystems.Length];

			for (int i = 0; i < particleSystems.Length; ++i)
			{
				// EmissionModule is a struct that refers back to its system, so setting enabled on
				// this stored copy changes the live system.
				emissionModules[i] = particleSystems[i].emission;
				initialParticleSystemColors[i] = particleSystems[i].main.startColor.color;
				initialEmissions[i] = emissionModules[i].enabled;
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
				if (cachedRenderers[i] == null)
				{
					continue;
				}

				cachedRenderers[i].GetPropertyBlock(propertyBlocks[i]);
				Vector4 originColor;
				// A renderer with no overrides yet takes its base colour from the shared material;
				// otherwise the _Color value already in its block is used.
				if (propertyBlocks[i].isEmpty)
				{
					originColor = materials[i].color;
				}
				else
				{
					originColor = propertyBlocks[i].GetVector(colorID);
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
				if (particleSystems[i] == null)
				{
					continue;
				}
				
				var main = particleSystems[i].main;
				var colorMinMax = main.startColor;
				// Alpha is (1 - t) of the start colour's alpha captured at Start.
				colorMinMax.color = new Color(colorMinMax.color.r, colorMinMax.color.g, colorMinMax.color.b,
						initialParticleSystemColors[i].a * (1 - this.NormalizedTime));
				// MainModule and MinMaxGradient are structs, so the edited gradient must be
				// assigned back for the system to see it.
				main.startColor = colorMinMax;
			}
		}

		protected override void startTween()
		{
			if (mInitialized && TurnOffEmission)
			{
   				for (int i = 0; i < particleSystems.Length; ++i)
				{
					if (particleSystems[i] != null)
					{
						this.emissionModules[i].enabled = false;
					}
				}
			}
		}

		protected override void resetTween()
		{
			if (mInitialized)
			{
				for (int i = 0; i < cachedRenderers.Length; ++i)
				{			
					if (cachedRenderers[i] != null)
					{
						// Passing null removes all overrides, so the renderer shows its shared
						// material again.
						cachedRenderers[i].SetPropertyBlock(null);
					}
				}				

				for (int i = 0; i < particleSystems.Length; ++i)
				{
					if (particleSystems[i] == null)
					{
						continue;
					}
					var main = particleSystems[i].main;
					var colorMinMax = main.startColor;
					colorMinMax.color = initialParticleSystemColors[i];
					main.startColor = colorMinMax;

					if (particleSystems[i] != null)
					{
						this.emissionModules[i].enabled = initialEmissions[i];
					}
				}
			}
		}
	}
}
