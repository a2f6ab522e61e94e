/*
 * Byte-sized sub-command codes for offers; max follows the last code, taking value 2.
 */
namespace MetaGame
{
    public enum OfferSubCommand : byte
    {
        Undefined = 0,
        Accept = 1,
        max
    }
}
