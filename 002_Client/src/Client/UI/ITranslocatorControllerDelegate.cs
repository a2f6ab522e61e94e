/*
 * Receives translocator chest state changes and error messages.
 */
namespace Client.UI
{
    public interface ITranslocatorControllerDelegate
    {
        void OnStateChanged(TranslocatorChestViewData data);
        void OnError(string msg);
    }
}
