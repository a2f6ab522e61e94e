using UnityEngine;

namespace Polygon
{
    /// <summary>
    /// A model shown in the viewer and its two ways of animating: its clips played one by one
    /// (Clipped) or its animator's states reached through its parameters (Blended).
    /// </summary>
    public class ModelController
    {
        AnimationType _animationType;

        public ModelController(GameObject model)
        {
            Model = model;
            var animator = model.GetComponentInChildren<Animator>(true);
            var animation = model.GetComponentInChildren<Animation>(true);
            if (animation == null)
            {
                animation = model.AddComponent<Animation>();
            }
            ClippedAnimationController = new ClippedAnimationController(animation, animator);
            BlendedAnimationController = new BlendedAnimationController(animator);
            AnimationType = animator != null ? AnimationType.Blended : AnimationType.Clipped;
        }

        public GameObject Model { get; private set; }

        public IAnimationController ClippedAnimationController { get; private set; }

        public IAnimationController BlendedAnimationController { get; private set; }

        /// <summary>
        /// Setting it sets the model up to animate that way.
        /// </summary>
        public AnimationType AnimationType
        {
            get { return _animationType; }
            set
            {
                _animationType = value;
                CurrentAnimationController.SetupAnimator();
            }
        }

        public IAnimationController CurrentAnimationController
        {
            get { return _animationType == AnimationType.Blended ? BlendedAnimationController : ClippedAnimationController; }
        }
    }
}
