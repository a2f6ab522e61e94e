/*
 * The view of the account choice: a title, the two accounts, and the two buttons.
 */
using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIChoosePlayerAccountView : View
    {
        public TextMeshProUGUI LblTitle;
        public GUIPlayerAccountView LocalAccount;
        public GUIPlayerAccountView LinkedAccount;
        public UIButtonView BtnChooseSaved;
        public UIButtonView BtnCancel;
    }

    /// <summary>
    /// One account of the choice: its player's name, level and currencies.
    /// </summary>
    public class GUIPlayerAccountView : MonoBehaviour
    {
        public TextMeshProUGUI LblName;
        public TextMeshProUGUI LblLevel;
        public TextMeshProUGUI LblUncomBalance;
        public TextMeshProUGUI LblHardBalance;

        public void Show(GUIChoosePlayerAccountController.PlayerAccountData account)
        {
            LblName.text = TextMeshInlineHelper.PlayerNickWithStatus(account.Name, account.AccountType);
            LblLevel.text = account.Level.ToString();
            LblUncomBalance.text = account.UncomBalance.ToString();
            LblHardBalance.text = account.HardBalance.ToString();
        }
    }
}
