using Shared.CommonData;
using Shared.Protocol;
using UnityEngine;

namespace Client.UI
{
    /// <summary>
    /// Store section tabs; None means no section is selected.
    /// </summary>
    public enum ItemMallSectionType
    {
        None,
        Main,
        Heroes,
        Skins,
        Consumables,
        Packs,
        Subscription,
        Offers

    }

    /// <summary>
    /// Display data for one hero card in the store.
    /// </summary>
    public struct ItemMallHeroSlotInfo
    {
        public short ID;
        public CharacterRole role;
        public string heroName;
        public short heroLevel;
        /// <summary>
        /// A float progress value toward the next level, shown together with heroLevel.
        /// </summary>
        public float heroExpProgress;

        public string heroPortraitPath;
        public string heroRoleIconPath;
        /// <summary>
        /// Color of the divider under the role icon.
        /// </summary>
        public Color dividerColor;
        //	prices and "for sale up to" timer
        public SlotInfoPricesData pricesData;
        //	is the hero owned by the user
        public bool isOwned;
        //	is the hero free for trial
        public bool isTrial;
        //	is hero currently in free rotation
        public bool isInFreeRotation;
    }
}
