/*
 * Three sale kinds, with None as the default value.
 */
namespace Client.UI
{
    public enum SaleType
    {
        None,
        Count,
        Time
    }
}
