/*
 * Stores each archive as a directory under the root, named after the item, and extracts a zip held
 * in memory into it entry by entry. Every entry path is resolved and must fall inside that
 * directory. Otherwise an IOException aborts the add, which the base Add turns into false. Delete
 * removes the item's whole directory.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zip;
using UnityEngine;
using AssetBundles;
using Client;
using Shared;
using System.Collections.Generic;

namespace Client
{
    public sealed class ArchivesCache : AbstractCache
    {
        /// <summary>
        /// Static, so it is computed once when the type loads, from the persistent data path.
        /// </summary>
        public static string ROOT_PATH = PersistentDataPath.persistentDataPath + "/ArchivesCache";

        public ArchivesCache(string path) : base(path)
        {
        }

        protected override bool OnAddData(string name, byte[] data)
        {
            string path = GetPathForName(name);
            CreateDirectory(path);

            StringBuilder sb = new StringBuilder();
            using (MemoryStream ms = new MemoryStream(data))
            using (ZipFile zf = ZipFile.Read(ms, readOptions))
            {
                foreach (ZipEntry ze in zf)
                {
                    // The builder is reused and reset for each entry. The path is the item
                    // directory, a slash, then the entry name as stored in the zip.
                    sb.Length = 0;
                    sb.Append(path);
                    sb.Append('/');
                    sb.Append(ze.FileName);

                    string entryFilePath = sb.ToString();
                    // An entry such as ../x resolves above the item directory and is rejected.
                    if (!IsInsideDirectory(path, entryFilePath))
                    {
                        throw new IOException(string.Format("Archive entry {0} is outside of {1}", ze.FileName, path));
                    }

                    if (ze.IsDirectory)
                    {
                        CreateDirectory(entryFilePath);
                        continue;
                    }

                    CreateDirectory(Path.GetDirectoryName(entryFilePath));

                    using (FileStream dataStream = File.Create(entryFilePath))
                    {
                        ze.Extract(dataStream);
                    }
                }
            }

            return true;
        }

        protected override void OnDelete(string name)
        {
            string path = GetPathForName(name);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        string GetPathForName(string name)
        {
            return RootPath + "/" + name;
        }

        private static bool IsInsideDirectory(string basePath, string path)
        {
            // The trailing separator stops a sibling directory such as abc2 from passing as inside
            // abc.
            string root = Path.GetFullPath(basePath).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.Ordinal);
        }

        private static void CreateDirectory(string path)
        {
            // Collects the path and each of its ancestors up to the filesystem root, then creates
            // them top-down wherever they are missing.
            List<string> pathes = new List<string>();

            do
            {
                pathes.Add(path);
                DirectoryInfo parent = Directory.GetParent(path);
                path = parent != null ? parent.FullName : null;
            } while (!string.IsNullOrEmpty(path));

            pathes.Reverse();
            foreach (string p in pathes)
            {
                if (!Directory.Exists(p))
                {
                    Directory.CreateDirectory(p);
                }
            }
        }

        /// <summary>
        /// Entry names in the zip are decoded as UTF-8.
        /// </summary>
        static readonly ReadOptions readOptions = new ReadOptions
        {
            Encoding = Encoding.UTF8
        };
    }
}
