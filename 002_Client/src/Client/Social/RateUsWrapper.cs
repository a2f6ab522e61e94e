/*
 * The "rate the game" popup: asked for once (until it has been shown, NeedShowRateUsPopup says
 * so); each show is counted in the player's preferences and reported to the delegate, and its OK
 * button asks the delegate to open the game's store page.
 */
using Client.UI;
using UnityEngine;

namespace Client.Social
{
    public class RateUsWrapper : IRateUsWrapper
    {
        private const string SHOWN_COUNT_KEY = "RATE_US_POPUP_SHOWN_COUNT";

        private readonly IRateUsWrapperDelegate _delegate;

        public RateUsWrapper(IRateUsWrapperDelegate wrapperDelegate, IPlayerData playerData, UISystem.IDelayedWindowQueueController delayedWindowQueue)
        {
            _delegate = wrapperDelegate;
        }

        public bool NeedShowRateUsPopup()
        {
            return PlayerPrefs.GetInt(SHOWN_COUNT_KEY, 0) == 0;
        }

        public void ShowRateUsPopup()
        {
            int count = PlayerPrefs.GetInt(SHOWN_COUNT_KEY, 0) + 1;
            PlayerPrefs.SetInt(SHOWN_COUNT_KEY, count);
            var popup = WidgetAlertPopupController.CreateSuccessAlert(
                I2.Loc.ScriptLocalization.GetUseKeyIfEmpty("rate_us/title"),
                I2.Loc.ScriptLocalization.GetUseKeyIfEmpty("rate_us/text"),
                okHandler: _delegate.OpenStore);
            UISystem.WindowsPool.Instance.ShowWindow(popup, UISystem.Constants.WindowsLayer.System);
            _delegate.OnRateUsPopupShow(count);
        }
    }
}
