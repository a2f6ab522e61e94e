using UnityEngine;

namespace Client.UI
{

    /// <summary>
    /// Display data for one skin card in the store.
    /// </summary>
    public struct ItemMallSkinSlotInfo
    {
        public short heroID;
        public short skinID;
        public string skinName;
        //	skin portrait for hero portrait holder
        public string skinIconPath;
        //	role icon for owners
        public string heroRoleIconPath;
        //	is this skin owned
        public bool isSkinOwned;
        //	is the hero associated with the skin owned
        public bool isHeroOwned;
        //	is this skin is trial, available for limited time
        public bool isSkinTrial;
        /// <summary>
        /// Time left on a trial skin; meaningful only when isSkinTrial is set.
        /// </summary>
        public int availableTimeLeft;
        //	skin price in different currencies including product ID for PremiumPack and Hero expired timer
        public SlotInfoPricesData pricesData;
        //	color of the divider under role icon
        public Color dividerColor;
    }
}
