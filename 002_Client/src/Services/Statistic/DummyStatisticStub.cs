/*
 * Statistics that record nothing: for programs that send none, such as the bot program.
 */
namespace Services.Statistic
{
	public class DummyStatisticStub : IAssetStatistic
	{
		void IAssetStatistic.BeginBundleLoad(bool fromInet, string name, bool isWiFi)
		{
		}

		void IAssetStatistic.EndBundleLoad(bool status, bool fromInet, string name, bool isWiFi, ulong sizeInBytes, float progress)
		{
		}

		void IAssetStatistic.EndTutorialBallLoad()
		{
		}
	}
}
