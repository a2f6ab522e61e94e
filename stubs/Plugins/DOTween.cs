/*
 * Stand-in for DOTween (DG.Tweening), the tweening plugin: nothing is animated here, so a tween
 * puts its target at the end value at once; its ease is kept.
 */
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset,
		OutElastic,
	}

	public abstract class Tween
	{
		public Ease ease { get; internal set; }
		public float duration { get; internal set; }
	}

	public class Tweener : Tween
	{
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			target.localScale = endValue;
			return new Tweener { duration = duration };
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tween, Ease ease) where T : Tween
		{
			tween.ease = ease;
			return tween;
		}
	}
}
