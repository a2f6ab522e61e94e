/*
 * The badge a hero's card on the map shows (HeroMapInfo.badge); nothing names its kinds or sets
 * one, so it has no values.
 */
namespace Client.UI
{
    public enum BadgeType
    {
    }
}
