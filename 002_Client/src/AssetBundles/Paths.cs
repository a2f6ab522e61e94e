/*
 * Builds the relative output paths and the streaming-asset paths for bundles, sound banks and
 * archives. Bundle and sound paths end in a folder named for the running platform.
 */
using UnityEngine;
using System.IO;

namespace AssetBundles
{
	public class Paths
	{
		public const string ASSET_BUNDLES_FOLDER_NAME = "AssetBundles";
		public const string STARTUP_ASSET_BUNDLES_FOLDER_NAME = "StartupAssetBundles";
		public const string ARCHIVES_FOLDER_NAME = "Archives";
		public const string SOUNDS_FOLDER_NAME = "GeneratedSoundBanks";
		public const string RESOURCES_BUILD_PATH = "ResourcesBuild";

		/// <summary>
		/// Each property is rebuilt on every access from Application.streamingAssetsPath or the
		/// constants; nothing is stored.
		/// </summary>
		public static string RootStreamingPath { get { return Application.streamingAssetsPath + "/" + RESOURCES_BUILD_PATH; } }
		public static string AssetBundlesOutputPath { get { return RESOURCES_BUILD_PATH + "/" + ASSET_BUNDLES_FOLDER_NAME + "/" + GetPlatformName(); } }
		public static string AssetBundlesStreamingPath { get { return RootStreamingPath + "/" + ASSET_BUNDLES_FOLDER_NAME + "/" + GetPlatformName(); } }
		public static string StartupBundlesOutputPath { get { return Path.Combine(STARTUP_ASSET_BUNDLES_FOLDER_NAME, GetPlatformName()); } }
        public static string WWiseSoundsPanksPath { get { return Path.Combine("../Sound/Project/PRITANOR/GeneratedSoundBanks", GetPlatformName()); } }
        public static string SoundBanksOutputPath { get { return RESOURCES_BUILD_PATH + "/" + SOUNDS_FOLDER_NAME + "/" + GetPlatformName(); } }
		public static string SoundBanksStreamingPath { get { return RootStreamingPath + "/" + SOUNDS_FOLDER_NAME + "/" + GetPlatformName(); } }
		public static string ArchivesOutputPath { get { return RESOURCES_BUILD_PATH + "/" + ARCHIVES_FOLDER_NAME; } }
		public static string ArchivesStreamingPath { get { return RootStreamingPath + "/" + ARCHIVES_FOLDER_NAME; } }
		
		public static string GetPlatformName() 
		{
			// Editor and player of one desktop system map to one folder name: WindowsEditor and
			// WindowsPlayer both give Windows.
			return GetPlatformForAssetBundles(Application.platform);
		}
		
		static string GetPlatformForAssetBundles(RuntimePlatform platform) 
		{
		switch(platform) {
				case RuntimePlatform.Android:
				return "Android";
				case RuntimePlatform.IPhonePlayer:
				return "iOS";
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
				return "Windows";
				case UnityEngine.RuntimePlatform.OSXPlayer:
				case UnityEngine.RuntimePlatform.OSXEditor:
				return "OSX";
	 
			 default:
				// Other platforms yield null, which string concatenation turns into an empty
				// segment, so the path ends in AssetBundles/.
				return null;
		 }
		}
	}
}
