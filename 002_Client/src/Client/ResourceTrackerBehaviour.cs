/*
 * Marks an object with the asset it was made from (bundle and asset name), so tools can tell
 * which asset a live object came from. UISystem.View adds one to the panels of the root UI panel.
 */
using UnityEngine;

namespace Client
{
	public class ResourceTrackerBehaviour : MonoBehaviour
	{
		public string BundleName { get; private set; }

		public string AssetName { get; private set; }

		public void Init(string bundleName, string assetName)
		{
			BundleName = bundleName;
			AssetName = assetName;
		}
	}
}
