/*
 * A rune of a score board row (UserScoreData.Runes, SpecialAbility); no file reads a member of it
 * yet.
 */
namespace Client.UI
{
    public struct RuneItemData
    {
    }
}
