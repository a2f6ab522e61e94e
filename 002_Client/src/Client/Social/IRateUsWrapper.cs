/*
 * Checks whether the rate-us popup is due, and shows it.
 */
namespace Client.Social
{
    public interface IRateUsWrapper
    {
        void ShowRateUsPopup();
        bool NeedShowRateUsPopup();
    }
}
