/*
 * Keeps the client's list of hero records and merges server messages into it: the hero list,
 * skins, rune sets, selected rune sets, temporary consumables and free-rotation ids. Each Update
 * overload looks up a record by HeroID with a linear Find. It then forwards the message to that
 * record's own Update, or appends a new HeroData built from the message when no record matches.
 * Each overload returns true when a record was added or when any record's Update returned true.
 * The owned, available and count queries are recomputed over the list on every access.
 */
namespace Client.CoreLoop
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Shared.CommonData;
    using Shared.Protocol.PlayerContext;

    public class HeroCollection : IHeroCollection
    {
        /// <summary>
        /// Records are only appended by the Update overloads and FillWithFakeHeroes; only
        /// FillWithFakeHeroes clears them, and nothing removes single records.
        /// </summary>
        List<IHeroData> _heroes = new List<IHeroData>();
        IEnumerable<IHeroData> IHeroCollection.Heroes { get { return _heroes; } }
        IEnumerable<IHeroData> IHeroCollection.OwnedHeroes { get { return _heroes.Where(h => h.IsOwned); } }
        int IHeroCollection.OwnedHeroCount { get { return _heroes.Count(h => h.IsOwned); } }
        /// <summary>
        /// A hero is counted once even if several conditions hold, so an owned hero that is also in
        /// free rotation adds 1, not 2.
        /// </summary>
        int IHeroCollection.AvailableHeroCount { get { return _heroes.Count(h => h.IsOwned || h.IsInFreeRotation || h.UseCountLeft > 0); } }

        /// <summary>
        /// Returns null when no record has this id; GetOwnedHero also returns null when the record
        /// exists but is not owned.
        /// </summary>
        public IHeroData GetHero(short id)
        {
            var ret = _heroes.Find((h) => { return h.HeroID == id; });
            return ret;
        }

        public IHeroData GetOwnedHero(short id)
        {
            var ret = _heroes.Find((h) => { return h.HeroID == id && h.IsOwned; });
            return ret;
        }

        /// <summary>
        /// Replaces the whole list with one record per description whose class is Hero, ignoring
        /// other unit classes.
        /// </summary>
        void IHeroCollection.FillWithFakeHeroes(IUnitDescriptions heroDescriptions)
        {
            _heroes.Clear();

            Shared.CommonData.UnitDescription desc;

            var skins = new List<Shared.Protocol.PlayerContext.HeroSkin>();

            HeroSkins skn;

            HeroSkin skin;

            HeroRuneSet runes;

            IHeroData h;

            foreach (var desciption in heroDescriptions.UnitDescriptions)
            {
                if (desciption.Value.ClassType != Shared.Battle.UnitClassType.Hero)
                {
                    continue;
                }

                desc = desciption.Value;

                // Each fake hero starts from a Hero message with ActiveUntil 0, and its skins and
                // runes are then applied through the record's own Update calls.
                h = new HeroData(new Shared.Protocol.PlayerContext.Hero(desciption.Key, 1, new byte[3], 0, 0, 0) { ActiveUntil = 0 });

                // The skins list is shared across iterations, so it must be cleared per hero; the
                // ToArray below takes the items before the next hero clears it.
                skins.Clear();
                foreach (var descriptionSkin in desc.SkinData.Skins)
                {
                    skin = new HeroSkin(descriptionSkin.SkinId);
                    skin.ActiveUntil = 0;
                    skins.Add(skin);
                }

                skn = new HeroSkins(desciption.Key, skins.ToArray());

                h.Update(skn);

                var allRunes = desc.UnitRunes.Runes;
                var useRunes = new List<Shared.Protocol.PlayerContext.Rune>();

                for (int j = 0, jmax = allRunes.Count; j < jmax; ++j)
                {
                    // Only runes in row 1 with a column value below 6 go into the single rune set
                    // built for the fake hero.
                    if (allRunes[j].Row == 1 && allRunes[j].Column < 6)
                    {
                        useRunes.Add(new Shared.Protocol.PlayerContext.Rune(allRunes[j].Id));
                    }
                }

                runes = new HeroRuneSet(desciption.Key, 0, true, new Shared.Protocol.PlayerContext.Runes(useRunes.ToArray()));

                h.Update(runes);

                _heroes.Add(h);
            }
        }

        public bool Update(Shared.Protocol.PlayerContext.Hero[] heroes)
        {
            Shared.Protocol.PlayerContext.Hero incomHero;

            // The result starts true whenever the counts differ before merging, e.g. 10 local
            // records against 12 incoming gives true even if no record reports a change.
            bool ret = _heroes.Count != heroes.Length;

            IHeroData hero;
            for (int i = 0, imax = heroes.Length; i < imax; ++i)
            {
                incomHero = heroes[i];

                // Local records whose id is absent from the incoming array are kept unchanged.
                hero = _heroes.Find((h) => { return h.HeroID == incomHero.Id; });
                if (hero != null)
                {
                    ret |= hero.Update(incomHero);
                }
                else
                {
                    _heroes.Add(new HeroData(incomHero));

                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Handles one hero's skins, adding a record built from the skins alone when that hero is
        /// unknown.
        /// </summary>
        public bool Update(HeroSkins heroSkins)
        {
            var hero = _heroes.Find((h) => { return h.HeroID == heroSkins.HeroId; });

            bool ret = false;

            if (hero != null)
            {
                ret |= hero.Update(heroSkins);
            }
            else
            {
                _heroes.Add(new HeroData(heroSkins));

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Applies each rune set in order; several sets for the same hero each reach that hero's
        /// record.
        /// </summary>
        public bool Update(HeroRuneSets runeSets)
        {
            var ret = false;

            Shared.Protocol.PlayerContext.HeroRuneSet runeSet;

            IHeroData hero;
            for (int i = 0, imax = runeSets.Items.Length; i < imax; ++i)
            {
                runeSet = runeSets.Items[i];

                hero = _heroes.Find((h) => { return h.HeroID == runeSet.HeroId; });
                if (hero != null)
                {
                    ret |= hero.Update(runeSet);
                }
                else
                {
                    _heroes.Add(new HeroData(runeSet));

                    ret = true;
                }
            }

            return ret;
        }

        public bool Update(HeroSelectedRuneSets selectedRuneSets)
        {
            var ret = false;

            bool defaultUpdateValue = true;
            Shared.Protocol.PlayerContext.HeroSelectedRuneSet selectedRuneSet;

            IHeroData hero;
            for (int i = 0, imax = selectedRuneSets.Items.Length; i < imax; ++i)
            {
                selectedRuneSet = selectedRuneSets.Items[i];

                hero = _heroes.Find((h) => { return h.HeroID == selectedRuneSet.heroDescriptionId; });
                if (hero != null)
                {
                    ret |= hero.Update(selectedRuneSet);
                }
                else
                {
                    _heroes.Add(new HeroData(selectedRuneSet));

                    // defaultUpdateValue is always true here, so adding a record always makes the
                    // result true.
                    ret |= defaultUpdateValue;
                }
            }

            return ret;
        }

        public bool Update(Consumables consumables, IInventoryDescriptions iDesc)
        {
            bool ret = false;
            bool defaultUpdateValue = true;

            ITemporarySkinItemData skinData;
            ITemporaryHeroItemData heroData;
            IHeroData heroUpdater;
            foreach (var item in consumables.Items)
            {
                // Each item is tried first as a temporary skin, then as a temporary hero; items
                // that match neither are skipped without affecting the result.
                skinData = iDesc.GetItemData(item.DescriptionId) as ITemporarySkinItemData;

                if (skinData != null)
                {
                    heroUpdater = _heroes.Find((h) => { return h.HeroID == skinData.HeroId; });

                    if (heroUpdater != null)
                    {
                        ret |= heroUpdater.Update(skinData.SkinId, item.EndTime);
                    }
                    else
                    {
                        // An unknown hero gets a record holding just this skin and its end time.
                        _heroes.Add(new HeroData(skinData.HeroId, skinData.SkinId, item.EndTime));

                        ret |= defaultUpdateValue;
                    }

                    continue;
                }

                heroData = iDesc.GetItemData(item.DescriptionId) as ITemporaryHeroItemData;

                if (heroData != null)
                {
                    heroUpdater = _heroes.Find((h) => { return h.HeroID == heroData.HeroId; });

                    if (heroUpdater != null)
                    {
                        ret |= heroUpdater.Update(item.EndTime);
                    }
                    else
                    {
                        _heroes.Add(new HeroData(heroData.HeroId, item.EndTime));

                        ret |= defaultUpdateValue;
                    }
                }
            }

            return ret;
        }

        public bool Update(PlayerRotationHeroes rotationChanges)
        {
            bool defaultUpdateValue = true;

            var ret = false;

            // A copy of the message ids, so matched ids can be removed without touching the
            // message.
            List<short> newRotation = new List<short>(rotationChanges.HeroIds);

            IHeroData hr;
            bool isInRotation = false;
            for(int i = 0, imax = _heroes.Count; i < imax; ++i)
            {
                hr = _heroes[i];

                isInRotation = newRotation.Contains(hr.HeroID);

                // Every existing record receives its membership flag, so heroes that dropped out
                // of rotation are set to false here.
                ret |= hr.Update(isInRotation);

                if (isInRotation)
                {
                    // Remove takes out one occurrence only; with ids [5, 5] and a record for 5,
                    // one 5 stays for the second loop.
                    newRotation.Remove(hr.HeroID);
                }
            }

            // Leftover ids are those with no record, plus repeated ids; Find still runs because a
            // repeated id may match an existing record or one added earlier in this loop.
            for(int i = 0, imax = newRotation.Count; i < imax; ++i)
            {
                hr = _heroes.Find((h)=> { return h.HeroID == newRotation[i]; });
                if (hr != null)
                {
                    ret |= hr.Update(true);
                }
                else
                {
                    _heroes.Add(new HeroData(newRotation[i], true));

                    ret |= defaultUpdateValue;
                }
            } 

            return ret;
        }
    }
}
