/*
 * Logs Facebook analytics events for app launch, level reached, cart and wishlist additions,
 * tutorial completion, purchases with amount, currency and product id, and two named milestones.
 */
namespace Client.CoreLoop
{
    public interface IFacebookEventsProvider
    {
        void LogAppLaunchedEvent();
        void LogAchievedLevelEvent(int level);
        void LogAddedToCartEvent();
        void LogAddedToWishlistEvent();
        void LogCompletedTutorialEvent();
        void LogPurchasedEvent(float currencyAmount, string currency, string productId);
        void LogBattle6EndEvent();
        void LogLogin2Event();
    }
}
