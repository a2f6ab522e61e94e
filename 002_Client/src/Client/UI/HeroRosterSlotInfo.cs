/*
 * Everything a hero roster slot shows: id, role, name, level, experience progress, power, portrait
 * and role icon paths, ownership, a notification badge flag, rotation and trial flags, a divider
 * color and price data.
 */
using Shared.CommonData;
using Shared.Meta;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public struct HeroRosterSlotInfo
    {
        public short ID;
        public CharacterRole role;
        public string heroName;
        public short heroLevel;
        public float heroExpProgress;
        public int heroPower;
        public string heroPortraitPath;
        public string heroRoleIconPath;
        public bool isHeroOwned;
        public bool showNotificationBadge;
        public bool isInFreeRotation;
        public bool isTrial;
        public Color dividerColor;
        public SlotInfoPricesData pricesData;
    }
}
