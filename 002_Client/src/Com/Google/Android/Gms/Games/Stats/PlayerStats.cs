/*
 * Player stats exposed through Java-style getters: session length and count, days since last
 * played, purchases, percentiles, several probability values and a spend figure for the next 28
 * days.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
}
