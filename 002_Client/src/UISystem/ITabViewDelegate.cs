namespace UISystem
{
    /// <summary>
    /// Told by a TabPanelView which tab was chosen (its index).
    /// </summary>
    public interface ITabViewDelegate
    {
        void OnContentChanged(int tabNumber);
    }

    /// <summary>
    /// A tab delegate that may refuse a change: OnContentWillChange returning false keeps the tab
    /// that is chosen.
    /// </summary>
    public interface ITabViewExtendedDelegate : ITabViewDelegate
    {
        bool OnContentWillChange();
    }
}
