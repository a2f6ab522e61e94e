/*
 * What the info panel of a battle item shows (the shop view, the change-build popup);
 * nothing reads one, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemInfoViewData
    {
    }
}
