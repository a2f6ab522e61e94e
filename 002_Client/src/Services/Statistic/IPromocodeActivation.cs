/*
 * Tracks promo code entry as a begin and end pair, with a cancel for an unfinished entry.
 */
namespace Services.Statistic
{
    public interface IPromoCodeActivation
    {
        void BeginEnterPromocodeActivation();
        void EndPromocodeActivation(string promoCode, bool status);
        void CancelPromocodeActivationIfInProgress();
    }
}
