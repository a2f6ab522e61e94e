/*
 * Base for a directory-backed cache in which each item's version is a hash string kept in a
 * name.hash file. Add checks the data's MD5 against the expected hash and lets the subclass store
 * the data. It writes the hash file only after that succeeds, so IsVersionCached is true only for
 * fully stored items. Delete removes the hash file first, then the subclass data.
 */
using System;
using System.IO;
using UnityEngine;
using AssetBundles;
using Client;
using Shared;

namespace Client
{
    public abstract class AbstractCache
    {
        public string RootPath { get; set; }

        public AbstractCache(string rootPath)
        {
            RootPath = rootPath;

            if (!Directory.Exists(RootPath))
            {
                Directory.CreateDirectory(RootPath);
            }

            // Runs from the base constructor after the root directory exists, before any subclass
            // constructor body.
            OnPostInit();
        }

        public void Clear()
        {
            Directory.Delete(RootPath, true);
        }

        public bool IsVersionCached(string name, string hash)
        {
            if (string.IsNullOrEmpty(hash)) return false;

            string versionPath = GetHashPath(name);
            if (File.Exists(versionPath))
            {
                // Exact ordinal comparison, so any difference in case or whitespace in the stored
                // file reads as not cached.
                return File.ReadAllText(versionPath) == hash;
            }

            return false;
        }

        string GetHashPath(string name)
        {
            var path = RootPath + "/" + name + ".hash";
            return path;
        }

        public void Delete(string name)
        {
            // Exceptions are logged and swallowed. Because the hash goes first, an item reads as
            // uncached even if removing its data throws.
            try
            {
                DeleteHash(name);
                OnDelete(name);
            }
            catch (Exception e)
            {
                Log.e("{0}({1}): exception during delete {2} - {3}", GetType(), RootPath, name, e);
            }
        }

        public bool Add(string name, string hash, byte[] data)
        {
            // Any exception from hashing, from the subclass or from writing the hash file becomes
            // a false result.
            try
            {
                string dataHash = MD5Helper.msdnGetMd5Hash(data);

                if (hash != dataHash)
                {
                    Log.e("Cache: data {0} is corrupt. It's hash {1}. Hash in RuntimeAssetBundlesInfo {2}", name, dataHash, hash);
                    return false;
                }

                var res = OnAddData(name, data);
                if (res)
                {
                    File.WriteAllText(GetHashPath(name), hash);
                }

                return res;
            }
            catch (Exception e)
            {
                Log.e("{0}({1}): exception during add {2} - {3}", GetType(), RootPath, name, e);
                return false;
            }
        }

        void DeleteHash(string name)
        {
            string versionPath = GetHashPath(name);
            if (File.Exists(versionPath))
            {
                Log.d("{0}({1}): delete {2}", GetType(), RootPath, name);
                File.Delete(versionPath);
            }
        }

        protected virtual void OnPostInit()
        {
            
        }

        protected abstract void OnDelete(string name);
        protected abstract bool OnAddData(string name, byte[] data);
    }
}
