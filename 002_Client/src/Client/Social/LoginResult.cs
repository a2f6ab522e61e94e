/*
 * Login outcomes, with Success as the implicit zero value.
 */
namespace Client.Social
{
    public enum LoginResult
    {
        Success,
        Cancelled,
        Disabled
    }
}
