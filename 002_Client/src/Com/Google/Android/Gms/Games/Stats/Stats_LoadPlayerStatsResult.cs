/*
 * Result of loading player stats. It gives a Status through Result and the PlayerStats themselves.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}
