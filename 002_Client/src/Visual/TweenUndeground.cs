/*
 * Sinks a dead unit under the ground: PlayTween starts it (startTime: the seconds of it already
 * past); after the delay the unit goes down by depth in duration seconds, then DieByTween is
 * raised. ResetTween puts the unit back where it stood, raising RevieveByTween when it had sunk.
 */
using System;
using UnityEngine;

namespace Visual
{
    public class TweenUndeground : MonoBehaviour
    {
        public event Action DieByTween;
        public event Action RevieveByTween;

        [SerializeField]
        private float delay = 2f;

        [SerializeField]
        private float duration = 1f;

        [SerializeField]
        private float depth = 2f;

        private Vector3 _startPosition;
        private float _elapsed;
        private bool _playing;
        private bool _sunk;

        public void PlayTween(float startTime)
        {
            ResetTween();
            _startPosition = transform.localPosition;
            _elapsed = startTime;
            _playing = true;
            Step(0f);
        }

        public void ResetTween()
        {
            if (!_playing && !_sunk)
            {
                return;
            }
            transform.localPosition = _startPosition;
            _playing = false;
            if (_sunk)
            {
                _sunk = false;
                if (RevieveByTween != null)
                {
                    RevieveByTween();
                }
            }
        }

        private void Update()
        {
            if (_playing)
            {
                Step(Time.deltaTime);
            }
        }

        private void Step(float deltaTime)
        {
            _elapsed += deltaTime;
            float progress = duration > 0f ? Mathf.Clamp01((_elapsed - delay) / duration) : (_elapsed >= delay ? 1f : 0f);
            transform.localPosition = _startPosition - Vector3.up * (depth * progress);
            if (progress >= 1f)
            {
                _playing = false;
                _sunk = true;
                if (DieByTween != null)
                {
                    DieByTween();
                }
            }
        }
    }
}
