/*
 * A label counting down to a date of the server's clock (SetDate: the date and the offset of the
 * server's clock from the device's) as hours, minutes and seconds; 00:00:00 once it has passed.
 */
using System;
using TMPro;
using UnityEngine;

namespace Client.UI
{
    public class TimerLabel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _label;

        private DateTime _date;
        private TimeSpan _serverDelta;

        public void SetDate(DateTime date, TimeSpan serverDelta)
        {
            _date = date;
            _serverDelta = serverDelta;
            UpdateLabel();
        }

        private void Update()
        {
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            TimeSpan left = _date - Shared.UnixTime.UnixTimeNowServer(_serverDelta);
            if (left < TimeSpan.Zero)
                left = TimeSpan.Zero;
            _label.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }
}
