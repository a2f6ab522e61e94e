using UnityEngine;
using Shared.CommonData;


namespace Client.UI
{
    /// <summary>
    /// Profile sections starting with Account at 0. Count equals 6, one past Karma.
    /// </summary>
    public enum PlayerProfileSectionType
    {
        Account = 0,
        Stats,
        Achievements,
        Heroes,
        History,
        Karma,
        Count
    }
}
