using System;

namespace UISystem
{
    /// <summary>
    /// Interface for controlling scroll view from outside
    /// </summary>
    public interface IScrollViewHandler
    {
        event Action<bool> OnDataChanged;
        event Action<int> OnCellAdded;
    }
}
