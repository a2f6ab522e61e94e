/*
 * The resource items the build ships in its startup package, with their hashes, as JSON:
 *   {"Files":[{"Name":"...","Type":0,"Hash":"..."}]}
 * (Type is a ResourceFileType by number). An item is available from the package only in the
 * version of that hash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles.Startup
{
    [Serializable]
    public class StartupResourceFilesInfo
    {
        [Serializable]
        public struct Record
        {
            public string Name;
            public ResourceFileType Type;
            public string Hash;
        }

        public Record[] Files;
        private Dictionary<ResourceFileType, Dictionary<string, Record>> filesMap;

        /// <summary>
        /// A different hash means the version in the package is not the one asked for.
        /// </summary>
        public bool IsResourceFileAvailable(string name, ResourceFileType type, string hash)
        {
            if (null == filesMap) { init(); }
            Dictionary<string, Record> typeFiles;
            Record r;
            return filesMap.TryGetValue(type, out typeFiles) && typeFiles.TryGetValue(name, out r) && r.Hash == hash;
        }

        public static StartupResourceFilesInfo Parse(string content)
        {
            return JsonUtility.FromJson<StartupResourceFilesInfo>(content);
        }

        /// <summary>
        /// When names are duplicated, the last record wins.
        /// </summary>
        void init()
        {
            filesMap = new Dictionary<ResourceFileType, Dictionary<string, Record>>();
            if (Files != null)
            {
                foreach (Record r in Files)
                {
                    Dictionary<string, Record> typeFiles;
                    if (!filesMap.TryGetValue(r.Type, out typeFiles))
                    {
                        typeFiles = new Dictionary<string, Record>();
                        filesMap[r.Type] = typeFiles;
                    }
                    typeFiles[r.Name] = r;
                }
            }
        }
    }
}
