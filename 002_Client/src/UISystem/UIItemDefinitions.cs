using UnityEngine;

namespace UISystem
{
    public enum ItemRarity
    {
        None,
        Common,
        Uncommon,
        Rare,
        Epic
    }

    public enum CurrencyPriceType
    {
        /// <summary>
        /// Declaration order sets the display order when more than one price is shown.
        /// </summary>
        Uncom, //Define order for display more then one price
        Rare,  //Define order for display more then one price
        Hard,
        Soft,
        Powder,
    }

}
