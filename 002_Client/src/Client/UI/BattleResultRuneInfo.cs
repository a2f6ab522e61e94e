/*
 * Display data for one rune on the battle results screen.
 */
using Shared.Battle;
using Shared.Battle.Artefacts;
using Shared.Protocol;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public struct BattleResultRuneInfo
    {
        public string path;
        public Color color;
        public int index;
    }
}
