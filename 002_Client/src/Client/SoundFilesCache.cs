/*
 * Keeps sound banks and streamed sounds as plain files in one directory, each checked and
 * versioned by the base cache. Sound banks get a .bnk suffix while streamed sounds keep their
 * name. So a bank and a streamed sound both named x map to x.bnk and x, each with its own hash
 * file.
 */
using System;
using System.IO;
using UnityEngine;
using AssetBundles;
using Client;
using Shared;

namespace Client
{
    public sealed class SoundFilesCache : AbstractCache
	{
        public static string ROOT_PATH = PersistentDataPath.persistentDataPath + "/SoundBanksCache/";

		public SoundFilesCache(string path) : base(path)
        {
        }


        public bool AddItem(string name, ResourceFileType type, string hash, byte[] data)
        {
            return Add(GetNameForItem(name, type), hash, data);
        }

        public void DeleteItem(string name, ResourceFileType type)
        {
            Delete(GetNameForItem(name, type));
        }

        public bool IsItemVersionCached(string name, ResourceFileType type, string hash)
        {
            return IsVersionCached(GetNameForItem(name, type), hash);
        }

        protected override void OnDelete(string name)
        {
            string path = GetPathForName(name);
            // A missing file is not an error.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        protected override bool OnAddData(string name, byte[] data)
        {
            string path = GetPathForName(name);
            // Overwrites any existing file of that name. The bytes have already been hash-checked
            // by Add.
            File.WriteAllBytes(path, data);

            return true;
        }

        string GetPathForName(string name)
        {
            return RootPath + "/" + name;
        }

        string GetNameForItem(string name, ResourceFileType type)
        {
            // Any type other than the two sound types throws.
            switch(type)
            {
                case ResourceFileType.SoundBank:
                    return name + ".bnk";

                case ResourceFileType.StreamedSound:
                    return name;

                default:
                    throw new ArgumentException(string.Format("{0} is not supported by SoundFilesCache", type));
            }
        }
    }
}
