/*
 * Loads textures and sprites from a list of fallback URLs: LoadAsync checks its arguments and
 * type, then hands the work to a new MultiUrlLoader. A static registry records in-flight downloads
 * per DataCache and key. Loaders asking for the same resource therefore wait on one shared
 * LoadOperationContext instead of fetching it twice. It also expands URL templates and picks WWW
 * or the resource system by URL scheme.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace WWWLoading {
  public class DataLoader {
    public enum ResourceLocation {
      WWW,
      ResourceSystem
    }

    /// <summary>
    /// Shared by all DataCache instances. Entries are matched by owner reference and key, and live
    /// from RegisterDownload until UnRegisterDownload.
    /// </summary>
    static List<RegisteredLoadOperation> registeredDownloads = new List<RegisteredLoadOperation>();
    class RegisteredLoadOperation {
      public DataCache Owner;
      public LoadOperationContext Context;
      public string Key;

      public RegisteredLoadOperation(DataCache owner, LoadOperationContext context, string key) {
        Owner = owner;
        Context = context;
        Key = key;
      }
    }

    public static CancellableObjectLoadOperation<T> LoadAsync<T>(DataCache dataCache, IEnumerable<string> urls, DataLoaderCallback<T> callback = null,
                                 object userState = null, bool saveRemoteDataInCache = true, bool tryLoadSync = false) where T : UnityEngine.Object {
      if (dataCache == null)
        throw new NullReferenceException("dataCache");

      if (urls == null)
        throw new NullReferenceException("urls");

      // Any type but Texture2D or Sprite throws here, before a loader object is created.
      CheckSupportedTypes(typeof(T));

      var multiUrlLoader = MultiUrlLoader.CreateLoading(dataCache);
      return multiUrlLoader.DownloadObject<T>(urls, callback, userState, saveRemoteDataInCache, tryLoadSync);
    }

    internal static LoadOperationContext GetRegisteredDownload(DataCache dataCache, string url, Type type) {
      // The key is the full type name followed by the URL, so one URL loaded as two types is
      // tracked as two downloads.
      var key = type.ToString() + url;

      LoadOperationContext result;
      if (TryGetRegisteredDownload(dataCache, key, out result)) {
        return result;
      }

      return null;
    }

    internal static void RegisterDownload(DataCache dataCache, string url, Type type, LoadOperationContext context) {
      var key = type.ToString() + url;

      LoadOperationContext result;
      // A second registration for the same key is logged and ignored, and the first context stays.
      if (TryGetRegisteredDownload(dataCache, key, out result)) {
        Log.e("Can't register already registered download request");
        return;
      }

      var operation = new RegisteredLoadOperation(dataCache, context, key);
      registeredDownloads.Add(operation);
    }

    internal static void UnRegisterDownload(DataCache dataCache, string url, Type type) {
      var key = type.ToString() + url;

      for (int i = 0; i < registeredDownloads.Count; i++) {
        var operation = registeredDownloads[i];
        if (operation.Owner == dataCache && operation.Key == key) {
          registeredDownloads.RemoveAt(i);
          return;
        }
      }

      Log.e("Can't unregister not registered download request");
    }

    static bool TryGetRegisteredDownload(DataCache owner, string key, out LoadOperationContext context) {
      for (int i = 0; i < registeredDownloads.Count; i++) {
        var operation = registeredDownloads[i];
        if (operation.Owner == owner && operation.Key == key) {
          context = operation.Context;
          return true;
        }
      }
      context = null;
      return false;
    }

    public static string GetRuntimeDefinedURL(string url) {
      var platform = Application.platform;
      switch (platform) {
      case RuntimePlatform.Android:
      case RuntimePlatform.IPhonePlayer:
        break;
      default:
        platform = RuntimePlatform.Android;
        break;
      }
      // The URL acts as a format string with two arguments: the current language and the platform
      // name. Platforms other than Android and iPhone substitute Android.
      return StringUtil.SafeFormat(url, I2.Loc.LocalizationManager.CurrentLanguage, platform.ToString());
    }

    /// <summary>
    /// Deletes this folder if it is empty, then climbs to its parent. It stops at the first
    /// non-empty folder or at the RemoteLoader storage root, compared with forward slashes.
    /// </summary>
    static void DeleteFolderIfEmpty(DirectoryInfo dir) {
      var files = dir.GetFiles();
      var innerDirs = dir.GetDirectories();

      if (files.Length > 0 || innerDirs.Length > 0) {
        return;
      }

      if (dir.FullName.Replace("\\", "/") == RemoteLoader.PATH_TO_STORAGE) {
        return;
      }

      var parent = dir.Parent;
      dir.Delete();

      DeleteFolderIfEmpty(parent);

    }

    public static ResourceLocation GetResourceLocation(string url) {
      // Any URL starting with http, in any case, goes to WWW; everything else, including file
      // URLs, goes to the resource system.
      return url.StartsWith("https", StringComparison.OrdinalIgnoreCase) || url.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? ResourceLocation.WWW : ResourceLocation.ResourceSystem;
    }

    static void CheckSupportedTypes(Type dataType) {
      if (dataType != typeof(UnityEngine.Texture2D) && dataType != typeof(UnityEngine.Sprite)) {
        throw new Exception("NotSupportedException " + dataType.ToString());
      }
    }
  }
}
