/*
 * Where ResourceSystem gets levels, assets, bundle balls and resource files from. Asset and
 * resource file names are "Assets/..." paths; level names are scene names.
 */
using UnityEngine;
using Client.Utils;

namespace Client
{
	public interface IBundlesProvider
	{
		bool IsReady { get; }
		string Version { get; }
		BundlesLoadingProgress LoadingProgress { get; }

		WELRITEC.Operations.Operation LoadBundleBall(string bundleBall);
		bool IsBundleBallAvailable(string bundleBall);

		void LoadLevel(string levelName, bool additive = false);
		AsyncOperation LoadLevelAsync(string levelName, bool additive = false);
		void UnloadLevel(string levelName);

		bool AssetExists(string assetName);
		T LoadAsset<T>(string assetName) where T : UnityEngine.Object;
		ObjectLoadOperation<T> LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object;
		T[] LoadAllAssets<T>(string dirPath) where T : UnityEngine.Object;

		/// <summary>
		/// Null when there is no such file.
		/// </summary>
		IResourceFile LoadResourceFile(string name);
		IResourceFile[] LoadAllResourceFiles(string dirPath);

		void Destroy();
	}
}
