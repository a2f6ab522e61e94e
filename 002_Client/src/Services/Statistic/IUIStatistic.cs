/*
 * Reports window show and hide by window type, and daily event begin and end by tag with a status.
 */
using static UISystem.Constants;

namespace Services.Statistic
{
    public interface IUIStatistic
    {
        void ShowWindow(WindowType windowType, string extraData);
        void HideWindow(WindowType windowType);
        void BeginDailyEvent(string tag);
        void EndDailyEvent(string tag, bool status);
    }
}
