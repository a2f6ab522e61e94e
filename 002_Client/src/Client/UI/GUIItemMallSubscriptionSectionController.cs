/*
 * The item mall's subscription offer (the premium account): the popup naming the store's
 * subscription product and its price, a buy button that asks the store for it (the premium
 * account then comes with the player's data from the server) and a close button. Without a
 * subscription in the store it says so.
 */
using System.Linq;
using Services.Billing;
using Shared.CommonData;
using UISystem;

namespace Client.UI
{
    public class GUIItemMallSubscriptionSectionController : GUIPopupController
    {
        private readonly IBillingManager mBilling;
        private readonly IPlayerData mPlayerData;

        public GUIItemMallSubscriptionSectionController(UIData data, IBillingManager billing, IPlayerData playerData)
            : base(data, UISystem.Constants.WindowType.ItemMallSubscription)
        {
            mBilling = billing;
            mPlayerData = playerData;
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            IProductInfo product = mBilling.GetProductsByGroup(PurchaseProductGroup.Default)
                .FirstOrDefault(p => mBilling.GetProductContentInfoById(p.ProductId) != null && mBilling.GetProductContentInfoById(p.ProductId).Type == PurchaseProductTypes.Subscription);
            string close = I2.Loc.ScriptLocalization.Get("common/buttons/close_button_text");
            if (product == null)
            {
                Setup(I2.Loc.ScriptLocalization.Get("item_mall/subscription_title"), I2.Loc.ScriptLocalization.Get("item_mall/subscription_unavailable"));
                SetupAcceptButton(close, Close);
                return;
            }
            Setup(product.LocalizedTitle, StringUtil.SafeFormat("{0}\n{1}", product.LocalizedDescription, product.Price));
            SetupAcceptButton(I2.Loc.ScriptLocalization.Get("item_mall/subscription_buy"), () => Buy(product.ProductId));
            SetupCancelButton(close, Close);
        }

        private void Buy(string productId)
        {
            mBilling.BuyProduct(productId, (success, error) =>
            {
                Log.i("Subscription {0} for {1}: {2}", productId, mPlayerData.PlayerID, success ? "bought" : error);
                Close();
            });
        }

        private void Close()
        {
            WindowsPool.Instance.HideWindow(this);
        }
    }
}
