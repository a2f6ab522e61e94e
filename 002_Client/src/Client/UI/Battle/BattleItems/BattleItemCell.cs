/*
 * The cell of a battle item in the shop's tree, its builds-into row and scroll, and the change-build
 * popup (IBattleItemsShopView, IChangeItemsBuildPopupView); nothing calls a member of one, so it
 * has none.
 */
using UnityEngine;

namespace Client.UI.Battle.BattleItems
{
    public class BattleItemCell : MonoBehaviour
    {
    }
}
