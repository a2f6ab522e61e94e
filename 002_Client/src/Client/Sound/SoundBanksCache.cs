/*
 * Caches downloaded sound banks and streamed sound files in a folder under the persistent data
 * path, each next to a .hash file holding the file's expected hash. A file counts as cached only
 * when its .hash file exists and its text equals the wanted hash. Saving checks the bytes against
 * that hash before writing anything. Init must create the folder before saves, and AddToBasePath
 * registers the folder with the sound engine.
 */
using System;
using System.IO;
using AssetBundles;
using AssetBundles.Startup;
using UnityEngine;
using Utils;
using Shared;

namespace Client.Sound
{
    public class SoundBanksCache
    {
        public static string BASE_PATH = PersistentDataPath.persistentDataPath + "/SoundBanksCache/";

        public static void Init()
        {
            if (!Directory.Exists(BASE_PATH))
            {
                Directory.CreateDirectory(BASE_PATH);
            }
        }

        public static void AddToBasePath()
        {
            AKRESULT res = AkSoundEngine.AddBasePath(BASE_PATH);

            if (res != AKRESULT.AK_Success)
            {
                Log.Log.e("SoundBanksCache.AddToBasePath error: {0}", res);
            }
            else
            {
                Log.Log.d("SoundBanksCache.AddToBasePath success {0}", res);
            }
        }

        public static void Clear()
        {
            // Deletes the folder and everything in it recursively. Directory.Delete throws when
            // the folder does not exist, and Init has to run again before new files are saved.
            Directory.Delete(BASE_PATH,true);
        }

        public static bool IsSoundBankVersionCached(string bankName, string hash)
        {
            return IsFileCached(bankFileName(bankName), hash);
        }

        static string bankFileName(string bankName)
        {
            // Banks are stored with a .bnk suffix, while streamed sound names are used as given.
            return bankName + ".bnk";
        }

        public static bool IsStreamedSoundVersionCached(string streamedSound, string hash)
        {
            return IsFileCached(streamedSound, hash);
        }


        static bool IsFileCached(string fileName, string hash)
        {
            var hashFilePath = BASE_PATH + "/" + fileName + ".hash";
            // The comparison is exact string equality, so a hash that differs only in letter case
            // counts as not cached.
            if (File.Exists(hashFilePath))
                return File.ReadAllText(hashFilePath) == hash;

            return false;
        }


        public static void DeleteSoundBank(string bankName)
        {
            DeleteFile(bankFileName(bankName));
        }

        public static void DeleteStreamedSound(string streamedSoundName)
        {
            DeleteFile(streamedSoundName);
        }

        static void DeleteFile(string fileName)
        {
            try
            {
                var hashFilePath = BASE_PATH + "/" + fileName + ".hash";
                if (File.Exists(hashFilePath))
                {
                    Log.Log.d("Delete cached file {0}", fileName);
                    // The .hash file is removed first, so if deleting the data file then fails,
                    // the entry already no longer counts as cached. Failures are logged, not
                    // thrown.
                    File.Delete(hashFilePath);
                }

                var bankFilePath = BASE_PATH + "/" + fileName;
                if (File.Exists(bankFilePath))
                {
                    File.Delete(bankFilePath);
                }
            }
            catch (System.Exception ec)
            {
                Log.Log.e("SoundBanksCache: Delete exception: {0}", ec);
            }
        }


        public static bool SaveSoundBankVersion(string bankName, string hash, byte[] bytes)
        {
            return SaveFileVersion(bankFileName(bankName), hash, bytes);
        }

        public static bool SaveStreamedSoundVersion(string streamedSound, string hash, byte[] bytes)
        {
            return SaveFileVersion(streamedSound, hash, bytes);
        }

        static bool SaveFileVersion(string file, string hash, byte[] bytes)
        {
            Log.Log.d("SoundBanksCache: SaveFileVersion {0} {1}", file, bytes.Length);
            try
            {
                string bytesHash = MD5Helper.msdnGetMd5Hash(bytes);

                // A mismatch returns false before anything is written, which leaves any earlier
                // cached version untouched.
                if (hash != bytesHash)
                {
                    Log.Log.e("SoundBanksCache: Downloaded file {0} is corrupt. It's hash {1}. Hash in RuntimeAssetBundlesInfo {2}", file, bytesHash, hash);
                    return false;
                }

                Log.Log.d("SoundBanksCache: SHOULD SAVE file to local storage {0} hash = {1}", file, bytesHash);
                var fileName = BASE_PATH + "/" + file;
                var hashFileName = fileName + ".hash";

                // Data is written before its .hash file, so the hash is only updated after the
                // data write succeeded. Any exception is logged and reported as false.
                File.WriteAllBytes(fileName, bytes);
                File.WriteAllText(hashFileName, hash);

                return true;
            }
            catch (System.Exception exception)
            {
                Log.Log.e("SoundBanksCache: SaveFileVersion exception: {0}", exception);
                return false;
            }
        }
    }
}
