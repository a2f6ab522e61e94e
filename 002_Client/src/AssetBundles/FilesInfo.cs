/*
 * Size and hash of each resource item, by its name and type. The hash is the MD5 the caches check
 * downloads against; an item of the player's own files has none (null).
 */
using System.Collections.Generic;

namespace AssetBundles
{
    public class FilesInfo
    {
        private struct Record
        {
            public ulong Size;
            public string Hash;
        }

        private readonly Dictionary<ResourceFileType, Dictionary<string, Record>> records = new Dictionary<ResourceFileType, Dictionary<string, Record>>();

        public void Add(string name, ResourceFileType type, ulong size, string hash)
        {
            Dictionary<string, Record> typeRecords;
            if (!records.TryGetValue(type, out typeRecords))
            {
                typeRecords = new Dictionary<string, Record>();
                records[type] = typeRecords;
            }
            typeRecords[name] = new Record { Size = size, Hash = hash };
        }

        /// <summary>
        /// Null when the item is not listed.
        /// </summary>
        public string GetFileHash(string name, ResourceFileType type)
        {
            Record r;
            return TryGet(name, type, out r) ? r.Hash : null;
        }

        /// <summary>
        /// 0 when the item is not listed.
        /// </summary>
        public ulong GetFileSize(string name, ResourceFileType type)
        {
            Record r;
            return TryGet(name, type, out r) ? r.Size : 0;
        }

        private bool TryGet(string name, ResourceFileType type, out Record r)
        {
            Dictionary<string, Record> typeRecords;
            if (records.TryGetValue(type, out typeRecords))
            {
                return typeRecords.TryGetValue(name, out r);
            }
            r = new Record();
            return false;
        }
    }
}
