/*
 * The badge a hero's card on the map shows (HeroMapInfo.badge); no file of the first commit holds it
 * or names its kinds, and nothing sets one yet.
 */
namespace Client.UI
{
    public enum BadgeType
    {
    }
}
