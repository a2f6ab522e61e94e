/*
 * Mutable data for a hero panel, with a flags field recording which sections were updated. The
 * constructor calls Clear, so a new instance starts with no sections marked, a null description
 * and null arrays, level 1, rune level 0 and no experience progress.
 */
using System;
using Shared.CommonData;
using static Shared.Meta.ItemMall;

namespace Client.UI {
    public class HeroPanelData {

        /// <summary>
        /// Each section has its own bit, so sections can be combined; All is the OR of all six,
        /// which is 63.
        /// </summary>
        [Flags]
        public enum Section {
            None = 0,
            Description = 1 << 0,
            Hero = 1 << 1,
            Runes = 1 << 2,
            RuneSets = 1 << 3,
            Purchases = 1 << 4,
            Equipment = 1 << 5,
            All = Description | Hero | Runes | RuneSets | Purchases | Equipment
        }

        public Section updatedSections;
        public UnitDescription description;
        public short[] requiredHeroLevelPerRuneLevel;
        public RuneData[] activeRunes;
        public RuneSetData[] runeSets;
        public bool isHeroBought;
        public short heroLevel;
        public short heroRuneLevel;
        public float heroExpProgress;
        public Price[] prices;

        public HeroPanelData() 
        {
            Clear();
        }

        public void Clear() {
            updatedSections = Section.None;
            description = null;
            requiredHeroLevelPerRuneLevel = null;
            activeRunes = null;
            runeSets = null;
            isHeroBought = false;
            heroLevel = 1;
            heroRuneLevel = 0;
            heroExpProgress = 0f;
            prices = null;
		}
	}
}
