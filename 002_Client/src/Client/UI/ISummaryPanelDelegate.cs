/*
 * Summary panel delegate. It handles buying a hero, opening the experience panel, giving
 * experience per level and showing level-up rewards.
 */
using Client.UI.PRITANOR.Buttons;

namespace Client.UI
{
    public interface ISummaryPanelDelegate : IHeroInfoPanelDelegate
    {
        void OnBtnBuyHero(PRITANORButton button);
		void OnBtnShowHeroExpPanel (PRITANORButton button);
		int[] GetExperiencePerHeroLevel ();
		void OnShowHeroLevelUp(Shared.Protocol.Rewards.RewardsResponse response);
    }
}
