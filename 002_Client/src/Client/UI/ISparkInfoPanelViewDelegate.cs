namespace Client.UI
{
    /// <summary>
    /// Purchase and unlock requests from the spark info panel.
    /// </summary>
    public interface ISparkInfoPanelViewDelegate
    {
        /// <summary>
        /// upgradeForPowder picks powder as the currency instead of shards.
        /// </summary>
        void TryToBuyUpgradeForSpark(short sparkId, bool upgradeForPowder);
        void TryUnlockSpark(short sparkId);
        void ShowSubscriptionWindow();
    }
}
