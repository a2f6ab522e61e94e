/*
 * Opens the privacy policy or terms-of-use address from the director's game config in the system
 * browser.
 */
using Client.Core;
using UnityEngine;

namespace Client.UI {
	public class GUISubscriptionPopup : UISystem.View {
		public void OnPricacyPolicyClicked() {
			Application.OpenURL(MonoSingleton<Director>.Instance.GameConfig.PrivacyPolicyURL);
		}

		public void OnTermOfUseClicked() {
			Application.OpenURL(MonoSingleton<Director>.Instance.GameConfig.TermOfUseURL);
		}
	}
}
