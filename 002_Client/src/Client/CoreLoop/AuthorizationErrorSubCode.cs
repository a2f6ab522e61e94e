/*
 * Authorization error sub-codes. None is zero, each failure is negative, and SubcodeDoesntExist is
 * a large positive value kept apart from the failures.
 */
namespace Client.CoreLoop
{
    public enum AuthorizationErrorSubCode
    {
        None = 0,
        UnknownError = -1,
        PlayerNotFound = -2,
        IncorrectData = -3,
        ClientVersionOld = -4,
        NotSupportResourceVersion = -5,
        NotSupportProtocolVersion = -6,
        PlayerDeleted = -7,
        PlayerAlreadyExists = -8,
        GameCenterAlreadyBinding = -9,
        GooglePlayAlreadyBinding = -10,
        FacebookAlreadyBinding = -11,
        SnValidateFail = -13,
        SessionLocked = -14,
        ServerTimeout = -15,
        /// <summary>
        /// This value sits out of sequence at -100, and no member uses -12, -16 or -18, so casting
        /// those integers gives unnamed values.
        /// </summary>
        ServerMaintenance = -100,
        PlayerDeletedByMerge = -17,
        PlayerBanned = -19,
        SubcodeDoesntExist = 100000
    }
}
