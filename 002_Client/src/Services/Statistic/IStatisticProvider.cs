/*
 * Single entry point to every statistics area: each property returns one focused reporter (UI,
 * promo codes, common, battle, Facebook, social network, assets, meta, matchmaking, tutorial), and
 * Start is its only method.
 */
namespace Services.Statistic
{
    public interface IStatisticProvider
    {
        IUIStatistic           UiStatistic { get; }
        IPromoCodeActivation PromoCodeActivation { get; }
        ICommonStatistics      CommonStatistic { get; }
        IBattleStatistic       BattleStatistic { get; }
        IFacebookStatistic     Facebook        { get; }
        ISocialNetworkStatistic SocialNetworkStatistic { get; }
        IAssetStatistic        Assets          { get; }
        IMetaStatistic         Meta            { get; }
        IMatchMakerStatistic   MatchMaker      { get; }
        ITutorialStatistic     Tutorial        { get; }

        void Start();
    }
}
