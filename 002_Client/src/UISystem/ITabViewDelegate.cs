/*
 * Told which tab of a tab panel (TabPanelView) is now shown, by its index.
 */
namespace UISystem
{
    public interface ITabViewDelegate
    {
        void OnContentChanged(int tabNumber);
    }

    /// <summary>
    /// A tab delegate that may refuse a change: false keeps the tab that is shown.
    /// </summary>
    public interface ITabViewExtendedDelegate : ITabViewDelegate
    {
        bool OnContentWillChange();
    }
}
