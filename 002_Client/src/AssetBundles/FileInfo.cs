/*
 * Keeps size records for asset bundles, and name, hash and size records for sound banks and
 * streamed sounds, each looked up by name. Unity's serializer does not store Dictionary fields.
 * Before serialization the three dictionaries are therefore copied into the serialized arrays, and
 * after deserialization the arrays are turned back into dictionaries. Lookups work the same on a
 * constructed instance and on one Unity has deserialized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    [System.Serializable]
    public class FileInfo : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Stores the given dictionaries by reference, without copying them, so changes the caller
        /// makes to them later show up in lookups and in the next serialization.
        /// </summary>
        public FileInfo(Dictionary<string, Record> bundles, Dictionary<string, RecordWithHash> soundBanks, Dictionary<string, RecordWithHash> streamedSounds)
        {
            this.bundles = bundles;
            this.soundBanks = soundBanks;
            this.streamedSounds = streamedSounds;
        }

        /// <summary>
        /// Rebuilds each dictionary keyed by the record's Name field; the keys used at construction
        /// are not kept. If two records share a Name, the later array entry wins: [{a, 1}, {a, 5}]
        /// leaves a mapped to Size 5.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            bundles = new Dictionary<string, Record>();
            for (int i = 0, n = bundlesList.Length; i < n; ++i)
            {
                Record e = bundlesList[i];
                bundles[e.Name] = e;
            }

            soundBanks = new Dictionary<string, RecordWithHash>();
            for (int i = 0, n = soundBanksList.Length; i < n; ++i)
            {
                RecordWithHash e = soundBanksList[i];
                soundBanks[e.Name] = e;
            }

            streamedSounds = new Dictionary<string, RecordWithHash>();
            for (int i = 0, n = streamedSoundsList.Length; i < n; ++i)
            {
                RecordWithHash e = streamedSoundsList[i];
                streamedSounds[e.Name] = e;
            }

        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // Array order follows the dictionary's enumeration order. Only the values are stored,
            // since each key is read back from the record's Name.
            bundlesList = new Record[bundles.Count];
            int i = 0;
            foreach (KeyValuePair<string, Record> kv in bundles)
                bundlesList[i++] = kv.Value;

            soundBanksList = new RecordWithHash[soundBanks.Count];
            i = 0;
            foreach (KeyValuePair<string, RecordWithHash> kv in soundBanks)
                soundBanksList[i++] = kv.Value;

            streamedSoundsList = new RecordWithHash[streamedSounds.Count];
            i = 0;
            foreach (KeyValuePair<string, RecordWithHash> kv in streamedSounds)
                streamedSoundsList[i++] = kv.Value;
        }

        /// <summary>
        /// On a missing key TryGetValue leaves r at its default, so the caller gets a Record with a
        /// null Name and Size 0 instead of an exception. The other two getters behave the same way.
        /// </summary>
        public Record GetBundleInfo(string key)
        {
            Record r;
            bundles.TryGetValue(key, out r);
            return r;
        }

        public RecordWithHash GetBankInfo(string key)
        {
            RecordWithHash r;
            soundBanks.TryGetValue(key, out r);
            return r;
        }

        public RecordWithHash GetStreamedSoundInfo(string key)
        {
            RecordWithHash r;
            streamedSounds.TryGetValue(key, out r);
            return r;
        }

        private Dictionary<string, Record> bundles;
        private Dictionary<string, RecordWithHash> soundBanks;
        private Dictionary<string, RecordWithHash> streamedSounds;

        [SerializeField] private Record[] bundlesList;
        [SerializeField] private RecordWithHash[] soundBanksList;
        [SerializeField] private RecordWithHash[] streamedSoundsList;

        [System.Serializable]
        public struct Record
        {
            public string Name;
            public ulong Size;
        }

        [System.Serializable]
        public struct RecordWithHash
        {
            public string Name;
            public string Hash;
            public ulong Size;
        }
    }
}
