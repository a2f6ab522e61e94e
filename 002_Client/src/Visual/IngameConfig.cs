/*
 * Animation settings: duration, a color gradient, a scale curve, horizontal speed and a vertical
 * movement curve.
 */
using UnityEngine;

namespace Visual
{
    public struct IngameConfig
    {
        public float duration;
        public Gradient color;
        public AnimationCurve scaleCurve;
        public float xSpeed;
        public AnimationCurve yMoveCurve;
    }
}
