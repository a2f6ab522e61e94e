/*
 * Maps a short hero Id to its icon sprite.
 */
using UnityEngine;

namespace Client.UI
{
    public interface IHeroIconProvider
    {
        Sprite IconForHero(short id);
    }
}
