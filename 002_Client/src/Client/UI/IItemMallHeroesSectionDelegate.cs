/*
 * Heroes section delegate. By short hero Id it handles card clicks, availability and the hero's
 * product, and it also gives the hero collection and a bindable server time.
 */
using Client.CoreLoop;
using Shared.CommonData;
using Shared.Meta.ItemMall;
using Client.Core;
using System;

namespace Client.UI
{
    public interface IItemMallHeroesSectionDelegate : IItemMallSectionDelegate
    {
        void OnHeroCardClick(short heroID);
        IHeroCollection GetHeroData();
        bool IsHeroAvailable(short heroID);
        Hero GetHeroProduct(short heroID);
        IReadOnlyBindType<TimeSpan> GetServerTime();
    }
}
