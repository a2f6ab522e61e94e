using System;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace AssetBundles
{
    public class Utility
    {

        /// <summary>
        /// Path for extracted asset bundles.
        /// </summary>
        public static string AssetBundlesFolderPath { get { return "AssetBundles"; } }

        /// <summary>
        /// Path for extracted initial asset bundles
        /// </summary>
        public static string StartupAssetBundlesFolderPath { get { return String.Format("Startup{0}", AssetBundlesFolderPath); } }

        /// <summary>
        /// Path for sound banks
        /// </summary>
        public static string SoundBanksFolderPath { get { return "Audio"; } }

        /// <summary>
        /// Get the OS specific name, which is used for the AssetBundles 
        /// </summary>
        public static string GetPlatformName()
        {
            return GetPlatformForAssetBundles(Application.platform);
        }

        /// <summary>
        /// Get the current OS name for Asset Bundles
        /// </summary>
        /// <param name="platform"></param>
        private static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";
                default:
                    return null;
            }
        }
    }
}
