/*
 * Pairs an image with text for a level-up unlock.
 */
using UnityEngine;

namespace Client.UI
{
    public struct LevelUpUnlock
    {
        public Sprite Image;
        public string Text;
    }
}
