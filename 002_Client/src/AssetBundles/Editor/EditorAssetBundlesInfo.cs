/*
 * ScriptableObject asset, created from the editor menu at PATH, that stores the bundle-to-ball
 * grouping and the build flags for each bundle and sound bank.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AssetBundles.Editor
{
    [CreateAssetMenu(fileName = PATH)]
    public class EditorAssetBundlesInfo : ScriptableObject
    {
        public const string PATH = "Assets/AssetBundles/EditorAssetBundlesInfo.asset";

        #region serialized fields
        public BundleBallIndex BundleBalls;

        [Serializable]
        public class BundleInfo
        {
            public string BundleName;
            public bool DevelopmentOnly;
            public bool StoreInBuild;
        }
        public BundleInfo[] bundles;
        /// <summary>
        /// These private dictionaries and the name set below are not serialized by Unity, so they
        /// are empty after the asset loads until code fills them.
        /// </summary>
        Dictionary<string, BundleInfo> bundlesMap;

        [Serializable]
        public class SoundBankInfo
        {
            public string BankName;
            public bool StoreInBuild;
        }
        public SoundBankInfo[] soundBanks;
        Dictionary<string, SoundBankInfo> soundBanksMap;

        #endregion

        HashSet<string> allBundleNamesSet = null;
    }

}
