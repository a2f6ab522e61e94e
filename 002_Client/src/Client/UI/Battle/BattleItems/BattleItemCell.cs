/*
 * The cell of a battle item in the shop's tree, its builds-into row and scroll, and the change-build
 * popup (IBattleItemsShopView, IChangeItemsBuildPopupView); no file of the first commit holds it and
 * nothing calls a member of one yet.
 */
using UnityEngine;

namespace Client.UI.Battle.BattleItems
{
    public class BattleItemCell : MonoBehaviour
    {
    }
}
