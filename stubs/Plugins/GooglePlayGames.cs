/*
 * Stand-in for the Google Play services' Java binding (com.google.android.gms): the types that the
 * game's binding interfaces (002_Client/src/Com/Google/...) name. Google Play services are not on
 * this host: no client connects and no result is ever pending.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>The status of a finished call.</summary>
	public class Status
	{
	}

	/// <summary>A connection to Google Play services.</summary>
	public class GoogleApiClient
	{
	}

	/// <summary>A result to come of a call.</summary>
	public class PendingResult<R>
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>The result object of a load of the player's statistics.</summary>
	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
