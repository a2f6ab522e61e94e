/*
 * Turns the chat list's loading spinner and empty-list message on or off.
 */
namespace Client.UI
{
    public interface IChatMessageScrollHandler
    {
        void SwitchSpinner(bool isEnabled);
        void SwitchEmptyListMessage(bool isEnabled);
    }
}
