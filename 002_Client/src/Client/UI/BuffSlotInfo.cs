/*
 * Display data for a buff slot: title, description, icon, battles left, an isStockCount number and
 * the buffs ready to use.
 */
using UnityEngine;
using System.Collections.Generic;
using Shared.CommonData;

namespace Client.UI
{
    public struct BuffSlotInfo
    {
        public string title;
        public string description;
        public Sprite icon;
        public int battleLeft;
        public int isStockCount;
        public List<IItemData> readyToUseBuffs;
    }
}
