/*
 * Holds the SDK build version as a compile-time string constant.
 */
namespace GameAnalyticsSDK
{
	internal class BuildVersion
	{
		public const string BUILD_VERSION = "0.00.688";
	}
}
