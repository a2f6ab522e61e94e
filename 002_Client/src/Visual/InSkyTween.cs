/*
 * Lifts a unit into the sky (thrown up) until a time of the battle: Play with that time and the
 * battle's time now; the unit rises by height in riseTime seconds, stays, and comes down in the
 * last riseTime seconds.
 */
using UnityEngine;

namespace Visual
{
    public class InSkyTween : MonoBehaviour
    {
        [SerializeField]
        private float height = 2f;

        [SerializeField]
        private float riseTime = 0.25f;

        private Vector3 _groundPosition;
        private float _startTime;
        private float _endTime;
        private bool _playing;

        public void Play(Shared.Time inTheSkyTillTime, Shared.Time worldTime)
        {
            float seconds = (float)(inTheSkyTillTime.Seconds - worldTime.Seconds);
            if (seconds <= 0f)
            {
                return;
            }
            if (!_playing)
            {
                _groundPosition = transform.localPosition;
                _startTime = Time.time;
            }
            _endTime = Time.time + seconds;
            _playing = true;
        }

        private void Update()
        {
            if (!_playing)
            {
                return;
            }
            float now = Time.time;
            if (now >= _endTime)
            {
                transform.localPosition = _groundPosition;
                _playing = false;
                return;
            }
            float lift = riseTime > 0f ? Mathf.Clamp01(Mathf.Min(now - _startTime, _endTime - now) / riseTime) : 1f;
            transform.localPosition = _groundPosition + Vector3.up * (height * lift);
        }
    }
}
