/*
 * A label that counts down to a date (TimerLabelWidget) while it is enabled.
 */
using System;
using TMPro;
using UnityEngine;

namespace UISystem
{
    public class TimerLabel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _label;

        private readonly TimerLabelWidget mWidget = new TimerLabelWidget();
        private IReadOnlyBindType<TimeSpan> mServerTimeDelta;
        private long mDate = -1;

        /// <summary>
        /// The date (UTC) to count down to, on the server's clock.
        /// </summary>
        public void SetDate(DateTime date, IReadOnlyBindType<TimeSpan> serverTimeDelta)
        {
            mDate = Shared.UnixTime.DateTimeToUnixTime(date);
            mServerTimeDelta = serverTimeDelta;
            if (isActiveAndEnabled)
                OnEnable();
        }

        private void OnEnable()
        {
            if (mDate >= 0)
                mWidget.Activate(mServerTimeDelta, mDate, (text, lessThanDay) => _label.text = text);
        }

        private void OnDisable()
        {
            mWidget.Disable();
        }
    }
}
