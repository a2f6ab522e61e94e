/*
 * Outcome of a rune set edit, with None as the default value.
 */
namespace Client.UI
{
    public enum RuneSetUpdateResult
    {
        None,
        Save,
        Discard,
        Cancel
    }
}
