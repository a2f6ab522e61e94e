/*
 * The state of the translocator chest handed to ITranslocatorControllerDelegate.OnStateChanged; no file
 * reads a member of it yet.
 */
namespace Client.UI
{
    public class TranslocatorChestViewData
    {
    }
}
