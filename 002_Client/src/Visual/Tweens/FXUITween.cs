/*
 * Base for timed effects: on the first Update after Delay seconds have passed since its first
 * Update, it plays once, then calls lateUpdateTween every LateUpdate until Stop. Subclasses read
 * NormalizedTime and override startTween, lateUpdateTween and resetTween; Stop, which also runs on
 * disable, calls resetTween.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;

	public class FXUITween : MonoBehaviour
	{
		public float Delay = 0.25f;
		public float Duration = 0.2f;

		public bool UseRetimingCurve;

		[Tooltip("Should retime value from [0, 1] to [0, 1]")]
		public AnimationCurve RetimingCurve;

		private bool shot = false;
		private float waittime = 100500f;
		private float startTime;
		private bool inited = false;
		private bool isRunning;

		private void LateUpdate()
		{
			if (this.isRunning)
			{
				this.lateUpdateTween();
			}
		}

		public float NormalizedTime
		{
			get
			{
				// A Duration of 0.2 read 0.1 seconds after start gives 0.5. Past Duration the
				// value stays 1 until Stop, and the optional curve remaps it.
				float val = Mathf.Clamp01((Time.time - this.startTime) / this.Duration);
				if (UseRetimingCurve)
				{
					val = RetimingCurve.Evaluate(val);
				}
				return val;
			}
		}

		private void Update()
		{
			if (!inited)
			{
				inited = true;
				waittime = Time.time + Delay;
			}
			if (Time.time > waittime && !shot)
			{
				shot = true;
				MonoBehaviour.print("Waited!");
					Play();
			}
		}

		public void Play()
		{
			// A disabled component ignores Play.
			if (!this.enabled)
			{
				return;
			}
			this.isRunning = true;
			this.startTime = Time.time;
			this.startTween();
		}

		public void Stop()
		{
			this.isRunning = false;
			this.resetTween();
		}
		
		private void OnDisable()
		{
			// остановим при выключении, и сбросисм состояние ожидания
			this.Stop();
			this.shot = false;
			this.inited = false;
		}
		
		protected virtual void startTween() {}
		protected virtual void lateUpdateTween() {}
		protected virtual void resetTween() {}
	}
}
