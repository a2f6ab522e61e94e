/*
 * Callbacks from the artefact info panel: buy an upgrade or open the subscription window.
 */
namespace Client.UI
{
    public interface IArtefactInfoPanelViewDelegate
    {
        void TryToBuyUpgradeForArtefact(short artefactId);
        void ShowSubscriptionWindow();
    }
}
