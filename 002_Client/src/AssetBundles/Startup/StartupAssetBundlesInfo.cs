/*
 * Describes the bundles, sound banks and streamed sounds that ship inside the build, as name and
 * hash pairs read from and written to JSON with JsonUtility. The three public arrays are the
 * serialized form. The private dictionaries are left out by JsonUtility and are built from the
 * arrays on the first lookup. The Is...Available checks use those lookups to decide whether a
 * shipped copy matches a wanted hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles.Startup
{
    [Serializable]
    public class StartupAssetBundlesInfo
    {
        public const string FILE_NAME = "StartupAssetBundlesInfo.json";

        [Serializable]
        public struct Record
        {
            public string Name;
            public string Hash;
        }

        public Record[] Bundles;
        private Dictionary<string,Record> bundlesMap;

        public Record[] Banks;
        private Dictionary<string,Record> banksMap;

        public Record[] StreamedSounds;
        private Dictionary<string, Record> streamedSoundsMap;

        /// <summary>
        /// Builds all three maps together, so whichever lookup runs first indexes every array.
        /// Arrays changed after that are not read again.
        /// </summary>
        void init()
        {
            bundlesMap = initMap(Bundles);
            banksMap = initMap(Banks);
            streamedSoundsMap = initMap(StreamedSounds);
        }

        Dictionary<string,Record> initMap(Record[] array)
        {
            var map = new Dictionary<string,Record>();
            if (array != null)
            {
                foreach (var r in array)
                {
                    // Duplicate names keep the last record in array order.
                    map[r.Name] = r;
                }
            }

            return map;
        }

        public Record InfoForBundle(string bundleName)
        {
            if (null == bundlesMap) { init(); }
            var r = new Record();
            // On a miss TryGetValue sets r to the default Record, whose Name and Hash are null.
            bundlesMap.TryGetValue(bundleName, out r);

            return r;
        }

        public Record InfoForBank(string bankName)
        {
            if (null == banksMap) { init(); }
            var r = new Record();
            banksMap.TryGetValue(bankName, out r);
            return r;
        }

        public Record InfoForStreamedSound(string soundName)
        {
            if (null == streamedSoundsMap) { init(); }
            var r = new Record();
            streamedSoundsMap.TryGetValue(soundName, out r);
            return r;
        }

        public bool IsBundleAvailable(string bundleName, string hash)
        {
            Record info = InfoForBundle(bundleName);
            // Checking Name tells a real entry from the default returned on a miss. With Bundles =
            // [{ui, h1}], (ui, h1) is true and (ui, h2) is false. (map, h1) is also false, because
            // the miss yields a null Name.
            return info.Name == bundleName && info.Hash == hash;
        }

        public bool IsBankAvailable(string bankName, string hash)
        {
            Record info = InfoForBank(bankName);
            return info.Name == bankName && info.Hash == hash;
        }

        public bool IsStreamedSoundAvailable(string soundName, string hash)
        {
            Record info = InfoForStreamedSound(soundName);
            return info.Name == soundName && info.Hash == hash;
        }

        public void Save(string path)
        {
            File.WriteAllText(path, JsonUtility.ToJson(this));
        }

        public static StartupAssetBundlesInfo Parse(string content)
        {
            return JsonUtility.FromJson<StartupAssetBundlesInfo>(content);
        }
    }
}
