/*
 * Rune display states, with Locked as the default (zero) value.
 */
namespace Client.UI
{
    public enum RuneState
    {
        Locked,
        Disabled,
        Enabled,
        Equiped
    }
}
