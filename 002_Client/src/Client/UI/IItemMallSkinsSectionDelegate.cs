/*
 * Skins section delegate. By hero and skin Id it handles card clicks, availability and the skin
 * product, and it also gives the hero collection and a bindable server time.
 */
using Client.CoreLoop;
using Shared.CommonData;
using Shared.Meta.ItemMall;
using Client.Core;
using System;

namespace Client.UI
{
    public interface IItemMallSkinsSectionDelegate : IItemMallSectionDelegate
    {
        void OnSkinCardClick(short heroID, short skinID);
        IHeroCollection GetHeroData();
        bool IsSkinAvailable(short heroID, short skinID);
        Skin GetSkinProduct(short heroID, short skinID);
        IReadOnlyBindType<TimeSpan> GetServerTime();
    }
}
