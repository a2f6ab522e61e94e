/*
 * Reports asset bundle loading as a begin call and an end call carrying status, source, network
 * type, size and progress, plus tutorial ball load completion.
 */
using Shared;
using Shared.Protocol.Rewards;
using Shared.Meta;

namespace Services.Statistic
{
	public interface IAssetStatistic
	{
		void BeginBundleLoad(bool fromInet, string name, bool isWiFi);
		void EndBundleLoad(bool status, bool fromInet, string name, bool isWiFi, ulong sizeInBytes, float progress);
		void EndTutorialBallLoad();
	}
}
