/*
 * Persists loaded textures and sprites per storage folder. An index.json lists Data entries keyed
 * by localized URL plus type name, and the raw bytes sit in files named by a GUID. Each entry's
 * live object is held in memory only, and Get reloads it through CreateObject when it is missing
 * or destroyed. Entries of different types under one localized URL share a single file. Every
 * change to the list rewrites the whole index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WWWLoading {
  public class DataCache {
    const string INFO_FILE_NAME = "index.json";
    const string CACHE_FOLDER = "DataCache";
    static string PATH_TO_STORAGE = System.IO.Path.Combine(PersistentDataPath.persistentDataPath, CACHE_FOLDER).Replace("//", string.Empty).Replace("\\", "/");
    string _storagePath;
    string _indexPath;

    DataCollection _dataCollection;
    List<Data> _cache;

    public DataCache(string storageName) {
      _storagePath = System.IO.Path.Combine(PATH_TO_STORAGE, storageName).Replace("\\", "/");
      if (!System.IO.Directory.Exists(_storagePath)) {
        System.IO.Directory.CreateDirectory(_storagePath);
      }

      _indexPath = System.IO.Path.Combine(_storagePath, INFO_FILE_NAME).Replace("\\", "/");
      if (System.IO.File.Exists(_indexPath)) {
        var file = System.IO.File.ReadAllText(_indexPath);
        // A corrupt index is logged and deleted, and the cache starts empty; data files already in
        // the folder are left there.
        try {
          _dataCollection = JsonUtility.FromJson<DataCollection>(file);
        } catch (Exception e) {
          Debug.LogException(e);
          System.IO.File.Delete(_indexPath);
        }
      }

      if (_dataCollection == null) {
        _dataCollection = new DataCollection();
      }

      if (_dataCollection.Collection == null) {
        _dataCollection.Collection = new List<Data>();
      }

      // _cache is the same list object as _dataCollection.Collection, so changes to it are what
      // SaveIndex writes.
      _cache = _dataCollection.Collection;

      // Fix old cache index
      for (int i = 0; i < _cache.Count; i++) {
        // A missing or unparseable CreateDate reads as DateTime.MinValue, and both dates are set
        // to now; this reaches disk only on the next SaveIndex.
        if (_cache[i].Create == DateTime.MinValue) {
          _cache[i].Create = DateTime.Now;
          _cache[i].LastUse = DateTime.Now;
        }
      }
    }

    /// <summary>
    /// Returns a copy, so callers can pass entries to RemoveFromCache while looping over it.
    /// </summary>
    public Data[] Data {
      get {
        return _cache.ToArray();
      }
    }

    internal void Add(string originalURL, string localizedURL, string language, UnityEngine.Object obj, byte[] objectRaw) {
      // The type key is the full type name, e.g. UnityEngine.Sprite, as Get builds it from its
      // Type argument.
      string type = obj.GetType().ToString();
      Data foundData;
      if (TryGetDataFromCollection(localizedURL, type, out foundData)) {
        Log.e("Try add ContainsKey object, url: " + localizedURL);
        return;
      }

      Data data = new Data();
      data.OriginalURL = originalURL;
      data.LocalizedURL = localizedURL;
      data.Language = language;
      data.Type = type;
      data.Create = DateTime.Now;
      data.LastUse = DateTime.Now;
      data.Object = obj;

      Data other;
      // A second type for an already cached URL reuses that entry's file, so a Sprite added after
      // a Texture2D writes nothing new. Without bytes, File is empty and Get drops the entry once
      // its object is gone.
      if (TryGetDataFromCollection(localizedURL, out other)) {
        data.File = other.File;
      } else if (objectRaw != null && objectRaw.Length > 0) {
        data.File = Guid.NewGuid().ToString();
        var objPath = System.IO.Path.Combine(_storagePath, data.File).Replace("\\", "/");
        System.IO.File.WriteAllBytes(objPath, objectRaw);
      } else {
        data.File = string.Empty;
      }

      _cache.Add(data);
      SaveIndex();
    }

    internal UnityEngine.Object Get(string localizedURL, Type objType) {
      string type = objType.ToString();
      Data data = null;
      if (TryGetDataFromCollection(localizedURL, type, out data)) {
        // Equals(null) also catches a destroyed Unity object whose reference is still set.
        if (data.Object == null || data.Object.Equals(null)) {
          var objPath = System.IO.Path.Combine(_storagePath, data.File).Replace("\\", "/");
          if (System.IO.File.Exists(objPath)) {
            data.Object = CreateObject(System.IO.File.ReadAllBytes(objPath), objType);
          } else {
            // A missing file, or an empty File name that resolves to the folder itself, removes
            // the entry. Data stays set, though, so the code below still stamps LastUse, saves and
            // returns the missing object.
            _cache.Remove(data);
            SaveIndex();
          }
        }
      }

      if (data != null) {
        data.LastUse = DateTime.Now;
        SaveIndex();
        return data.Object;
      }

      return null;
    }

    public void Clear() {
      // Objects are destroyed first, so ClearFileCache, which keeps entries with live objects,
      // removes every entry.
      ClearMemoryCache();
      ClearFileCache();
      _cache.Clear();
      SaveIndex();
    }

    public void RemoveFromCacheNotActualdData(int olderDays = 0) {
      var now = DateTime.Now;
      // Walks backwards because RemoveFromCache can remove the current entry.
      for (int i = _cache.Count - 1; i >= 0; i--) {
        var d = _cache[i];
        // Whole days are truncated. With the default of 0, an entry last used 1.9 days ago gives 1
        // and is removed; one used 0.9 days ago gives 0 and stays.
        int days = (int)(now - d.LastUse).TotalDays;
        if (days > olderDays) {
          RemoveFromCache(d);
        }
      }
    }

    public void RemoveFromCacheUnusedData(IEnumerable<string> activeURLs) {
      for (int i = _cache.Count - 1; i >= 0; i--) {
        var d = _cache[i];
        var exist = false;
        foreach (var url in activeURLs) {
          // Each active URL is expanded as of now before comparing, so an entry matches only if
          // its stored LocalizedURL equals that expansion.
          if (DataLoader.GetRuntimeDefinedURL(url) == d.LocalizedURL) {
            exist = true;
            break;
          }
        }

        if (!exist)
          RemoveFromCache(d);
      }
    }

    public void RemoveFromCache(Data data) {
      RemoveFromMemoryCache(data);
      // Clearing Object makes RemoveFromFileCache drop the entry, not just its file.
      data.Object = null;
      RemoveFromFileCache(data);
    }

    public void RemoveFromCache(string localizedURL, string objType) {
      RemoveFromMemoryCache(localizedURL, objType);
      RemoveFromFileCache(localizedURL, objType);
    }

    public void RemoveFromCache(string localizedURL, Type objType) {
      string type = objType.ToString();
      RemoveFromMemoryCache(localizedURL, type);
      RemoveFromFileCache(localizedURL, type);
    }

    public void ClearMemoryCache() {
      for (int i = 0; i < _cache.Count; i++) {
        // Entries and files are kept, so a later Get reloads each object from disk.
        DestroyObject(_cache[i].Object);
        _cache[i].Object = null;
      }
    }

    public void ClearFileCache() {
      for (int i = _cache.Count - 1; i >= 0; i--) {
        var objPath = System.IO.Path.Combine(_storagePath, _cache[i].File).Replace("\\", "/");
        if (System.IO.File.Exists(objPath)) {
          System.IO.File.Delete(objPath);
        }

        if (_cache[i].Object == null || _cache[i].Object.Equals(null)) {
          _cache.RemoveAt(i);
        }
      }
      SaveIndex();
    }

    public void RemoveFromMemoryCache(string localizedURL, Type objType) {
      RemoveFromMemoryCache(localizedURL, objType.ToString());
    }

    public void RemoveFromFileCache(string localizedURL, Type objType) {
      RemoveFromFileCache(localizedURL, objType.ToString());
    }

    public void RemoveFromMemoryCache(string localizedURL, string objType) {
      Data data;
      if (TryGetDataFromCollection(localizedURL, objType, out data)) {
        DestroyObject(data.Object);
        data.Object = null;
      }
    }

    public void RemoveFromFileCache(string localizedURL, string objType) {
      Data data = null;
      if (TryGetDataFromCollection(localizedURL, objType, out data)) {
        RemoveFromFileCache(data);
      }
    }

    public void RemoveFromMemoryCache(Data data) {
      // Unlike the string overloads, this leaves the Object field set to the destroyed object.
      DestroyObject(data.Object);
    }

    public void RemoveFromFileCache(Data data) {
      // The file is shared by every entry with the same localized URL, so it is deleted only when
      // this is the last such entry.
      var hasOther = false;
      for (int i = 0; i < _cache.Count; i++) {
        var d = _cache[i];
        if (d.LocalizedURL.Equals(data.LocalizedURL, StringComparison.Ordinal) && d != data) {
          hasOther = true;
          break;
        }
      }
      if (!hasOther) {
        var objPath = System.IO.Path.Combine(_storagePath, data.File).Replace("\\", "/");
        if (System.IO.File.Exists(objPath)) {
          System.IO.File.Delete(objPath);
        }
      }
      // An entry with a live object stays in the list even though its file is deleted.
      if (data.Object == null || data.Object.Equals(null)) {
        _cache.Remove(data);
        SaveIndex();
      }
    }

    void SaveIndex() {
      System.IO.File.WriteAllText(_indexPath, JsonUtility.ToJson(_dataCollection));
    }

    /// <summary>
    /// Returns the first entry matching both URL and type with ordinal comparison.
    /// </summary>
    bool TryGetDataFromCollection(string localizedURL, string type, out Data data) {
      for (int i = 0; i < _cache.Count; i++) {
        var d = _cache[i];
        if (d.LocalizedURL.Equals(localizedURL, StringComparison.Ordinal)
            && d.Type.Equals(type, StringComparison.Ordinal)) {
          data = d;
          return true;
        }
      }
      data = null;
      return false;
    }

    bool TryGetDataFromCollection(string localizedURL, out Data data) {
      for (int i = 0; i < _cache.Count; i++) {
        var d = _cache[i];
        if (d.LocalizedURL.Equals(localizedURL, StringComparison.Ordinal)) {
          data = d;
          return true;
        }
      }
      data = null;
      return false;
    }

    void DestroyObject(UnityEngine.Object obj) {
      if (obj == null || obj.Equals(null))
        return;

      // A sprite made by CreateObject has its own texture, so the texture is destroyed along with
      // it.
      if (obj is Sprite) {
        var sprite = obj as Sprite;
        if (sprite.texture != null) {
          UnityEngine.Object.Destroy(sprite.texture);
        }
      }
      UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Only Texture2D and Sprite are decoded. A matching bit-texture tag uses that layout; anything
    /// else goes through LoadImage, which resizes the 2x2 placeholder. A Sprite spans the whole
    /// texture with a centered pivot. Other types give null, and so does any exception, which is
    /// logged.
    /// </summary>
    public static UnityEngine.Object CreateObject(byte[] data, Type type) {
      try {
        if (type == typeof(UnityEngine.Texture2D)) {
          Texture2D t;
          if (BitTextureConverter.IsBitTexture(data)) {
            t = BitTextureConverter.GetTexture2D(data);
          } else {
            t = new Texture2D(2, 2);
            t.LoadImage(data);
          }
          return t;
        } else if (type == typeof(UnityEngine.Sprite)) {
          UnityEngine.Texture2D t;
          if (BitTextureConverter.IsBitTexture(data)) {
            t = BitTextureConverter.GetTexture2D(data);
          } else {
            t = new Texture2D(2, 2);
            t.LoadImage(data);
          }
          return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        }
      } catch (Exception e) {
        Debug.LogException(e);
        return null;
      }

      return null;
    }
  }

  [Serializable]
  public class DataCollection {
    public List<Data> Collection;
  }

  [Serializable]
  public class Data {
    public string OriginalURL;
    public string LocalizedURL;
    public string Language;

    public string Type;
    public string File;

    /// <summary>
    /// Dates are stored as strings in the current culture's format and parsed back lazily by the
    /// Create and LastUse getters.
    /// </summary>
    public string CreateDate;
    public string LastUseDate;

    // Not serialize variable
    [NonSerialized]
    public UnityEngine.Object Object;

    /// <summary>
    /// These fields are private, so JsonUtility skips them. MinValue means the date is not parsed
    /// yet; a failed parse leaves it there, so the string is parsed again on the next read.
    /// </summary>
    DateTime _create = DateTime.MinValue;
    DateTime _lastUse = DateTime.MinValue;

    public DateTime Create {
      get {
        if (CreateDate != null && _create == DateTime.MinValue) {
          DateTime.TryParse(CreateDate, out _create);
        }
        return _create;
      }
      set {
        _create = value;
        CreateDate = value.ToString();
      }
    }

    public DateTime LastUse {
      get {
        if (LastUseDate != null && _lastUse == DateTime.MinValue) {
          DateTime.TryParse(LastUseDate, out _lastUse);
        }
        return _lastUse;
      }

      set {
        _lastUse = value;
        LastUseDate = value.ToString();
      }
    }
  }
}
