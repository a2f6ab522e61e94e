/*
 * A contract that marks the black market, all artefacts or one artefact id as shown, and accepts
 * the artefact descriptions.
 */
using Shared.CommonData;

namespace FeaturesNotification
{
	public interface IArtefactsFeatureNotifier
	{
		void SetBlackMarketShown();
		void SetAllArtefactsShown();
		void SetArtefactShown(short artefactId);
		void SetArtefactsDescriptions(IArtefactsDescriptions artefactsDescriptions);
	}
}
