/*
 * Which builds panel is in use: the player's own, top builds, or undefined.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public enum BattleItemsBuildsPanel
    {
        PlayerBuildsPanel,
        TopBuildsPanel,
        Undefined
    }
}
