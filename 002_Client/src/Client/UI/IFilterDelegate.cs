/*
 * Receives the index of a newly chosen filter value.
 */
namespace Client.UI
{
    public interface IFilterDelegate
    {
        void OnFilterValueChanged(int index);
    }
}
