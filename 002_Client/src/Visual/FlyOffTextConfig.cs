/*
 * Asset describing one look of a floating number; FlyOffText copies it into its own per-instance
 * settings.
 */
using UnityEngine;

namespace Visual
{
    public class FlyOffTextConfig : ScriptableObject
    {
        [Header("Common")]
        public float duration;

        public Gradient color;

        [Header("Scale")]
        public AnimationCurve scaleCurve;

        [Header("Move")]
        public float minXSpeed;

        public float maxXSpeed;

        public AnimationCurve yMoveCurve;

        private float _xSpeed;

        /// <summary>
        /// Direction is random with even odds, and the magnitude is between minXSpeed and maxXSpeed; Mathf.Sign returns 1
        /// at exactly 0.5. The result stays on the asset until the next call.
        /// </summary>
        public void CalculateXSpeed()
        {
            float value = Random.Range(0f, 1f);
            _xSpeed = Random.Range(minXSpeed, maxXSpeed) * Mathf.Sign(value - 0.5f);
        }

        public void FillIngameConfig(ref IngameConfig cfg)
        {
            cfg.duration = duration;
            cfg.color = color;
            cfg.scaleCurve = scaleCurve;
            cfg.xSpeed = _xSpeed;
            cfg.yMoveCurve = yMoveCurve;
        }
    }
}
