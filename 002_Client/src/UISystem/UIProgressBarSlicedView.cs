/*
 * Shows progress by moving the right anchor of the bar or buff image. For example, 0.5 puts that
 * anchor at the parent's horizontal midpoint.
 */
using UnityEngine;

namespace UISystem
{
    public class UIProgressBarSlicedView : UIProgressBarView
    {
        public override void SetProgress(float progress)
        {
            var tempVector = _img.rectTransform.anchorMax;
            // Only x changes, so the vertical anchor stays as set.
            tempVector.x = progress;

            _img.rectTransform.anchorMax = tempVector;
        }

        public override void SetBuffProgess(float progress)
        {
            var tempVector = _buff.rectTransform.anchorMax;
            tempVector.x = progress;

            _buff.rectTransform.anchorMax = tempVector;
        }
    }
}
