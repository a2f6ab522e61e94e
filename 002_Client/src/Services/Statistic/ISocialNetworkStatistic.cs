/*
 * Sends fixed social network analytics events such as app launch, level reached, tutorial
 * completion and purchase; only the level and purchase events take parameters.
 */
namespace Services.Statistic
{
    public interface ISocialNetworkStatistic
    {
        void LogAppLaunchedEvent();
        void SendAchievedLevelEvent(int level);
        void SendAddedToCartEvent();
        void SendAddedToWishlistEvent();
        void SendCompletedTutorialEvent();
        void SendPurchasedEvent(float priceAmount, string currency, string productId);
        void SendBattle6EndEvent();
        void SendLogin2Event();
    }
}
