/*
 * Fades the start-colour alpha of the particle system on this object while the FXUITween runs,
 * optionally switching emission off at start. Awake captures the emission state and start colour
 * that reset restores.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;

	[AddComponentMenu("FXTween/ParticleSystem Fade Out")]
	public class ParticleSystemFadeOutTween : FXUITween
	{
		private ParticleSystem ps;
		private bool initialEmission;
		private Color initialColor;
		public bool TurnOffEmission = true;

		private void Awake()
		{
			ps = GetComponent<ParticleSystem>();
			this.initialEmission = ps.emission.enabled;
			this.initialColor = ps.main.startColor.color;
		}
		
		protected override void lateUpdateTween()
		{
			var main = ps.main;
			var colorMinMax = main.startColor;
			// Only newly emitted particles take the new start colour; alpha is (1 - t) times the
			// alpha captured in Awake.
			colorMinMax.color = new Color(colorMinMax.color.r, colorMinMax.color.g, colorMinMax.color.b,
			                              this.initialColor.a * (1 - this.NormalizedTime));
			main.startColor = colorMinMax;
		}

		protected override void startTween()
		{
			if (this.TurnOffEmission)
			{
				var emission = ps.emission;
				emission.enabled = false;
			}
		}
		
		protected override void resetTween()
		{
			var main = ps.main;
			var colorMinMax = main.startColor;

			colorMinMax.color = initialColor;
			main.startColor = colorMinMax;
			var emission = ps.emission;
			emission.enabled = this.initialEmission;
		}
	}
}
