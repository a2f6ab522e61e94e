/*
 * Routes resource file cache calls by type: archives go to an ArchivesCache, and both sound types
 * go to a SoundFilesCache. Each cache has its own persistent root. A shared instance is created
 * when the type loads, and Init replaces it with a fresh one. Asset bundles and any other type
 * throw ArgumentException in every method.
 */
using System;
using AssetBundles;
using UnityEngine;

namespace Client
{
    internal class ResourceFilesCache
    {
		/// <summary>
		/// Building it creates both root directories if they are missing, through the cache base
		/// constructors.
		/// </summary>
		public static ResourceFilesCache Instance = new ResourceFilesCache();

        ArchivesCache archivesCache;
        SoundFilesCache soundFilesCache;

        public ResourceFilesCache()
        {
            archivesCache = new ArchivesCache(ArchivesCache.ROOT_PATH);
            soundFilesCache = new SoundFilesCache(SoundFilesCache.ROOT_PATH);
        }

        public static void Init()
        {
            // Builds new cache objects over the same root paths. Files already on disk are kept.
            Instance = new ResourceFilesCache();
        }

        public bool AddItem(string name, ResourceFileType type, string hash, byte[] data)
        {
            switch (type)
            {
                case ResourceFileType.Archive:
                    return archivesCache.Add(name, hash, data);

                case ResourceFileType.SoundBank:
				case ResourceFileType.StreamedSound:
                    return soundFilesCache.AddItem(name, type, hash, data);

                default:
                    throw new ArgumentException(string.Format("{0} type is not supported", type));
            }
        }

        public bool IsResourceItemCached(string name, ResourceFileType type, string hash)
        {
            switch (type)
            {
                case ResourceFileType.Archive:
                    return archivesCache.IsVersionCached(name, hash);

                case ResourceFileType.SoundBank:
                case ResourceFileType.StreamedSound:
                    return soundFilesCache.IsItemVersionCached(name, type, hash);

                default:
                    throw new ArgumentException(string.Format("{0} type is not supported", type));
            }
        }

        /// <summary>
        /// An unsupported type throws before any cache is touched. Errors inside a cache delete are
        /// only logged.
        /// </summary>
        public void DeleteItem(string name, ResourceFileType type)
        {
            switch (type)
            {
                case ResourceFileType.Archive:
                    archivesCache.Delete(name);
                    break;

                case ResourceFileType.SoundBank:
                case ResourceFileType.StreamedSound:
                    soundFilesCache.DeleteItem(name, type);
                    break;

                default:
                    throw new ArgumentException(string.Format("{0} type is not supported", type));
            }
        }
    }
}
