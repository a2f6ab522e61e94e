/*
 * Loads player stats for a given API client and bool flag, returning a PendingResult of the load
 * result.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
