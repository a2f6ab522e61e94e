/*
 * What the info panel of a battle item shows (the shop view, the change-build popup); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemInfoViewData
    {
    }
}
