/*
 * Rune sprites and rune colors, held as two separate arrays.
 */
using UnityEngine;

namespace Client.UI
{
    public struct RunesetItemData
    {
        public Sprite[] runes;
        public Color[] runeColors;
    }
}
