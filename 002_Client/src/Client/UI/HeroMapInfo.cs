/*
 * A hero's id, badge, ownership, trial and free-rotation flags, used for display.
 */
using static Shared.Meta.ItemMall;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public struct HeroMapInfo
    {
        public short ID;
        public BadgeType badge;
        public bool isOwned;
        public bool isTrial;
        public bool isInFreeRotation;
    }
}
