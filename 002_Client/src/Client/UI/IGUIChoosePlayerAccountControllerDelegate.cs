/*
 * Receives the two outcomes of the choose-account alert, with the alert itself passed back.
 */
namespace Client.UI
{
    public interface IGUIChoosePlayerAccountControllerDelegate
    {
        void OnChooseSavedAccount(GUIChoosePlayerAccountController alert);
        void OnCancel(GUIChoosePlayerAccountController alert);
    }
}
