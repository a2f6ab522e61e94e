/*
 * Told which builds panel was selected.
 */
namespace Client.UI
{
    public interface IBuildsPanelsSwitchDelegate
    {
        void OnPanelSelected(BattleItemsBuildsPanel panel);
    }
}
