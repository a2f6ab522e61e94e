/*
 * The player's hero collection: all heroes and the owned ones, their counts, lookup by short id,
 * and filling with placeholder heroes built from descriptions. It also has Update overloads for
 * heroes, skins, rune sets, selected rune sets, consumables and rotation changes, and each
 * overload returns a bool.
 */
using System.Collections.Generic;
using Shared.Protocol;
using Shared.CommonData;
using Shared.Meta;
using Shared.Meta.Heroes;

namespace Client.CoreLoop
{
    public interface IHeroCollection
    {
        IEnumerable<IHeroData> Heroes { get; }
        IEnumerable<IHeroData> OwnedHeroes { get; }
        int OwnedHeroCount { get; }
        int AvailableHeroCount { get; }

        IHeroData GetHero(short id);
        IHeroData GetOwnedHero(short id);
        void FillWithFakeHeroes(IUnitDescriptions heroDescriptions);

        bool Update(Shared.Protocol.PlayerContext.Hero[] heroes);
        bool Update(Shared.Protocol.PlayerContext.HeroSkins heroSkins);
        bool Update(Shared.Protocol.PlayerContext.HeroRuneSets runeSets);
        bool Update(Shared.Protocol.PlayerContext.HeroSelectedRuneSets selectedRuneSets);
        bool Update(Shared.Protocol.PlayerContext.Consumables consumables, IInventoryDescriptions iDesc);
        bool Update(PlayerRotationHeroes rotationChanges);
    }
}
