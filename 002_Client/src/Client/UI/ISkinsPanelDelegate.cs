/*
 * Skins panel delegate. It selects and buys skins, and it reads the selected skin Id and a
 * bindable server time delta.
 */
using System;
using Client.UI.PRITANOR.Buttons;
using Shared.Meta;
using Client.Core;

namespace Client.UI
{
    public interface ISkinsPanelDelegate : IHeroInfoPanelDelegate
    {
        void OnSelectSkin(short skinID);
        void OnBuySkin(PRITANORButton button);
        short GetSelectedSkinID();
        IReadOnlyBindType<TimeSpan> GetServerTimeDelta();
    }
}
