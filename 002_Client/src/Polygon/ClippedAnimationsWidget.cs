/*
 * Binds a speed slider and run and idle buttons to whichever animation controller SetController
 * supplies. Until a controller is set, every control does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Polygon
{
    /// <summary>
    /// The clip controls of the model shown: its playback speed, and run and idle.
    /// </summary>
    public class ClippedAnimationsWidget : MonoBehaviour
    {
        [SerializeField]
        Slider _speedSlider;

        [SerializeField]
        Button _runButton;

        [SerializeField]
        Button _idleButton;

        /// <summary>
        /// Null until SetController, and every listener checks it, so early clicks and slides are
        /// dropped.
        /// </summary>
        IAnimationController _controller;

        void Awake()
        {
            _speedSlider.onValueChanged.AddListener(speed =>
            {
                if (_controller != null)
                {
                    _controller.PlayBackSpeed = speed;
                }
            });
            _runButton.onClick.AddListener(() =>
            {
                if (_controller != null)
                {
                    _controller.PlayAnimationRun();
                }
            });
            _idleButton.onClick.AddListener(() =>
            {
                if (_controller != null)
                {
                    _controller.PlayAnimationIdle();
                }
            });
        }

        public void SetController(IAnimationController controller)
        {
            _controller = controller;
            if (controller != null)
            {
                // Setting the slider raises its onValueChanged, which writes the speed back to the
                // controller; the slider clamps to its range, so an out-of-range speed comes back
                // clamped.
                _speedSlider.value = controller.PlayBackSpeed;
            }
        }
    }
}
