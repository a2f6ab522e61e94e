/*
 * Adds a hero icon lookup by int Id to the profile section delegate.
 */
using UnityEngine;

namespace Client.UI
{
    public interface IPlayerProfileHeroesSectionDelegate : IPlayerProfileSectionDelegate
    {
        Sprite GetHeroIcon(int heroID);
    }
}
