/*
 * Four float timings for the league change animation, editable in the Inspector because the struct
 * is serializable.
 */
using UnityEngine;

namespace Client.UI.LeagueChanges
{
    [System.Serializable]
    public struct Timings
    {
        public float BeginDelay;
        public float StarChangeDuration;
        public float MasterPointsChangeDuration;
        public float DivisionChangeDuration;
    }
}
