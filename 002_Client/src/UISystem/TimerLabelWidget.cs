/*
 * A countdown to a date in unix seconds on the server's clock (now is this device's clock plus the
 * server time delta): once a second, from Activate until Disable, it hands the time left as text
 * to its callback, with whether less than a day is left. Days and hours while a day or more is
 * left ("2d 05h"), else hours, minutes and seconds ("04:12:09"); "00:00:00" once the date passed.
 */
using System;
using Client.Core;

namespace UISystem
{
    public class TimerLabelWidget
    {
        private IReadOnlyBindType<TimeSpan> mServerTimeDelta;
        private long mExpireDate;
        private Action<string, bool> mOnUpdate;

        public void Activate(IReadOnlyBindType<TimeSpan> serverTimeDelta, long expireDate, Action<string, bool> onUpdate)
        {
            Disable();
            mServerTimeDelta = serverTimeDelta;
            mExpireDate = expireDate;
            mOnUpdate = onUpdate;
            Tick();
            Director.Instance.Scheduler.ScheduleUpdate(Tick, 1f);
        }

        public void Disable()
        {
            if (mOnUpdate == null)
                return;
            mOnUpdate = null;
            if (Director.Exists)
                Director.Instance.Scheduler.Unschedule(Tick, false);
        }

        private void Tick()
        {
            if (mOnUpdate == null)
                return;
            var delta = mServerTimeDelta != null ? mServerTimeDelta.Get() : TimeSpan.Zero;
            var left = Shared.UnixTime.UnixTimeToDateTime(mExpireDate) - Shared.UnixTime.UnixTimeNowServer(delta);
            mOnUpdate(Format(left), left.TotalDays < 1);
        }

        public static string Format(TimeSpan left)
        {
            if (left <= TimeSpan.Zero)
                return "00:00:00";
            if (left.TotalDays >= 1)
                return string.Format("{0}d {1:00}h", (int)left.TotalDays, left.Hours);
            return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }
}
