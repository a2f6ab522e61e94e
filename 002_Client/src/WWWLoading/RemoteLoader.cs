/*
 * Holds the Cache folder path where DataLoader's empty-folder cleanup stops, and maps a URL to a
 * relative path.
 */
using System.IO;
using UnityEngine;
namespace WWWLoading {
  class RemoteLoader {
    public const string CACHE_FOLDER = "Cache";
    public static string PATH_TO_STORAGE = Path.Combine(PersistentDataPath.persistentDataPath, CACHE_FOLDER).Replace("//", string.Empty).Replace("\\", "/");

    public static string GetPathFromURL(string url) {
      return url.Replace("//", "/").Replace(":", string.Empty);
    }
  }
}
