/*
 * Tracks how long the user has been idle during auto battles and moves between Active, PreAfk and
 * Afk using two configured delays. Update receives the latest activity time, keeps it only if it
 * is newer, and picks the state from the elapsed time. Each state change raises
 * OnUserActivityChange. Entering PreAfk shows a warning popup whose close callback sets Active,
 * and any other change hides it. Update does nothing until SetActive(true) is called.
 */
using System;
using Shared.Meta;
using static Shared.Battle.Common;
using Client.Core;

namespace Client.Visual.Modules
{
    public class AfkModule : IAfkModule
    {
        public event Action<AfkState> OnUserActivityChange;

        private readonly TimeSpan mInactiveDelay;
        private readonly TimeSpan mAfkDelay;
        private readonly BattleType mBattleType;
        private UI.WidgetAlertPopupController mAlert;
        private bool mIsEnabled;
        private DateTime mLastActivityTime;
        private AfkState mAfkState;

        public AfkModule(BattleType battleType)
        {
            mInactiveDelay = TimeSpan.FromSeconds(Director.Instance.GameConfig.inactiveDelaySeconds.Data);
            // Both delays are measured from the last activity, so 30 s inactive plus 60 s extra
            // gives Afk at 90 s.
            mAfkDelay = mInactiveDelay + TimeSpan.FromSeconds(Director.Instance.GameConfig.inactiveToAfkDelaySeconds.Data);
            mBattleType = battleType;
            mLastActivityTime = DateTime.Now;
            mAfkState = AfkState.Active;
        }

        public void Update(DateTime lastActivityTime)
        {
            if (!mIsEnabled || mBattleType != BattleType.Auto)
            {
                return;
            }

            if (lastActivityTime > mLastActivityTime)
            {
                mLastActivityTime = lastActivityTime;
            }

            var diffTime = DateTime.Now - mLastActivityTime;

            // With delays of 30 s and 90 s, a gap of 10 s gives Active, 45 s gives PreAfk and 100
            // s gives Afk.
            var afkState = AfkState.Afk;
            if (diffTime < mAfkDelay)
            {
                afkState = AfkState.PreAfk;
            }

            if (diffTime < mInactiveDelay)
            {
                afkState = AfkState.Active;
            }

            SetAfkState(afkState);
        }

        private void SetAfkState(AfkState afkState)
        {
            // Only real transitions notify listeners and touch the popup, so repeated Updates in
            // one state do not reopen the alert.
            if (afkState != mAfkState)
            {
                mAfkState = afkState;
                if (OnUserActivityChange != null)
                {
                    OnUserActivityChange(mAfkState);
                }

                if (afkState == AfkState.PreAfk)
                {
                    mAlert = UI.WidgetAlertPopupController.CreateErrorAlert(I2.Loc.ScriptLocalization.warnings.inactive_user_warn_title,
                        I2.Loc.ScriptLocalization.warnings.inactive_user_warn_text);
                    // Closing sets Active but leaves mLastActivityTime unchanged, so the next
                    // Update may return to PreAfk unless newer activity arrives.
                    mAlert.SetCloseCallback(() => { SetAfkState(AfkState.Active); });
                    UISystem.WindowsPool.Instance.ShowWindow(mAlert, UISystem.Constants.WindowsLayer.System);
                }
                else
                {
                    if (mAlert != null && mAlert.IsActive())
                    {
                        UISystem.WindowsPool.Instance.HideWindow(mAlert);
                    }
                }
            }
        }

        public void SetActive(bool isEnabled)
        {
            // Resetting the clock gives a full inactive delay after enabling before any warning.
            mLastActivityTime = DateTime.Now;
            mIsEnabled = isEnabled;
            if (!isEnabled)
            {
                if (mAlert != null && mAlert.IsActive())
                {
                    UISystem.WindowsPool.Instance.HideWindow(mAlert);
                }
            }
        }
    }
}
