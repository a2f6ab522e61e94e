/*
 * The choice a player makes when the social account being bound already belongs to another save:
 * the two accounts side by side (this device's and the linked one: name, level, currencies), and
 * two buttons: take the linked save (the delegate's OnChooseSavedAccount) or keep this one
 * (OnCancel).
 */
using Client.Social;
using Shared.CommonData;
using UISystem;

namespace Client.UI
{
    public class GUIChoosePlayerAccountController : BaseWindowController
    {
        public class PlayerAccountData
        {
            public PlayerAccountData(string name, int level, int uncomBalance, int hardBalance, AccountType accountType)
            {
                Name = name;
                Level = level;
                UncomBalance = uncomBalance;
                HardBalance = hardBalance;
                AccountType = accountType;
            }

            public string Name { get; private set; }
            public int Level { get; private set; }
            public int UncomBalance { get; private set; }
            public int HardBalance { get; private set; }
            public AccountType AccountType { get; private set; }
        }

        private readonly IGUIChoosePlayerAccountControllerDelegate _delegate;
        private readonly string _title;
        private PlayerAccountData _local;
        private PlayerAccountData _linked;

        public GUIChoosePlayerAccountController(IGUIChoosePlayerAccountControllerDelegate controllerDelegate, string title, SocialNetworkPlatform platform)
            : base(null, UISystem.Constants.WindowType.ChoosePlayerAccountAlert)
        {
            _delegate = controllerDelegate;
            _title = title;
            Platform = platform;
        }

        public SocialNetworkPlatform Platform { get; private set; }

        private GUIChoosePlayerAccountView LocalView { get { return View as GUIChoosePlayerAccountView; } }

        /// <summary>This device's account first, the account linked to the social network second.</summary>
        public void SetPlayers(PlayerAccountData local, PlayerAccountData linked)
        {
            _local = local;
            _linked = linked;
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            LocalView.LblTitle.text = _title;
            LocalView.LocalAccount.Show(_local);
            LocalView.LinkedAccount.Show(_linked);
            LocalView.BtnChooseSaved.Command.Clicked += OnChooseSaved;
            LocalView.BtnCancel.Command.Clicked += OnCancel;
        }

        public override void OnWindowWillHide()
        {
            LocalView.BtnChooseSaved.Command.Clicked -= OnChooseSaved;
            LocalView.BtnCancel.Command.Clicked -= OnCancel;
            base.OnWindowWillHide();
        }

        private void OnChooseSaved(View button)
        {
            _delegate.OnChooseSavedAccount(this);
        }

        private void OnCancel(View button)
        {
            _delegate.OnCancel(this);
        }
    }
}
