/*
 * Keeps a per-language news feed. Init resolves the localized URL and storage folder. LoadNewsData
 * reads the saved index.json into cachedNewsData. CheckNews downloads the fresh index on a
 * coroutine, sets IsNotRead by comparing it with the cached items, replaces the cache on disk and
 * loads images through a DataCache. HasUnreadNews is recomputed after a check and after
 * SetNewsAsRead. Init must run before Save, Clear, LoadNewsData or CheckNews, since they use the
 * paths it sets.
 */
namespace Client
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using System.IO;
	using Client.Core;
	using I2.Loc;
	using WWWLoading;

	[System.Serializable]
	public class NewsCollection
	{
		public NewsData[] News;
	}

	[System.Serializable]
	public class NewsData
	{
		public int Timestamp;
		public string Title;
		public string Date;
		public string TextTitle;
		public string Text;
		public string LinkURL;
		public string LinkButtonText;
		public string ImageFilename;
		public bool IsNotRead;
		public Sprite Image;

		/// <summary>
		/// Compares content fields only and ignores IsNotRead and Image, so a saved copy and a
		/// freshly downloaded copy of one item are equal when their text and links match.
		/// </summary>
		public bool Equals(NewsData obj)
		{
			if (obj != null)
			{
				return Timestamp == obj.Timestamp && Title == obj.Title && Date == obj.Date && TextTitle == obj.TextTitle &&
					   Text == obj.Text && LinkURL == obj.LinkURL && LinkButtonText == obj.LinkButtonText && ImageFilename == obj.ImageFilename;
			}
			return false;
		}

		/// <summary>
		/// Only an exact NewsData reaches the field comparison; any other object falls back to
		/// reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj != null && obj.GetType() == typeof(NewsData))
			{
				return Equals((NewsData)obj);
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Shallow copy: the clone shares the Image sprite reference with the original.
		/// </summary>
		public NewsData Clone()
		{
			return (NewsData)MemberwiseClone();
		}
	}

	public class News
		: INewsManager
	{
		private static string PATH_TO_STORAGE_PART = Path.Combine(PersistentDataPath.persistentDataPath, "News");
		/// <summary>
		/// The {0} placeholder is filled with the current language by GetPathToImages.
		/// </summary>
		private static string PATH_TO_IMAGES_PART = Path.Combine(PersistentDataPath.persistentDataPath,"News/{0}/Images");

		private const string NEWS_FILE_NAME = "index.json";
		private const string IMAGES_DIR = "Images";
		private string rootURL = null;
		private WWW webRequest;
		private NewsCollection newsData;
		private NewsCollection cachedNewsData;
		private bool allImagesAreLoaded;
		private string pathToStorage;
		private string pathToImages;

		private string baseURL;

		private DataCache _dataCache;

		public BindType<bool> hasUnreadNews = new BindType<bool>();

		public News(string url)
		{
			baseURL = url;
			_dataCache = new DataCache("News");
		}

		private string GetPathToStorage()
		{
			return PATH_TO_STORAGE_PART + "/" + LocalizationManager.CurrentLanguage;
		}
		private string GetPathToImages()
		{
			return string.Format(PATH_TO_IMAGES_PART, LocalizationManager.CurrentLanguage);
		}

		public IReadOnlyBindType<bool> HasUnreadNews
		{
			get { return hasUnreadNews; }
		}

		/// <summary>
		/// Returns clones, so callers cannot change the cached items, or an empty array when
		/// nothing is cached.
		/// </summary>
		public NewsData[] GetNews()
		{
			if (cachedNewsData != null && cachedNewsData.News != null)
			{
				var result = cachedNewsData.News;
				var copy = new NewsData[cachedNewsData.News.Length];
				for (int i = 0; i < copy.Length; ++i)
				{
					copy[i] = result[i].Clone();
				}
				return copy;
			}
			return new NewsData[0];
		}

		/// <summary>
		/// Relies on pathToStorage from Init. Removes the saved index, the in-memory items and the
		/// data cache, but leaves HasUnreadNews unchanged.
		/// </summary>
		public void Clear()
		{
			File.Delete(Path.Combine(pathToStorage, NEWS_FILE_NAME));
			cachedNewsData = null;
			_dataCache.Clear();
		}

		/// <summary>
		/// Only the first item with the timestamp is marked and saved to disk; the unread flag is
		/// recomputed even when nothing matched.
		/// </summary>
		public void SetNewsAsRead(int timeStamp)
		{
			if (cachedNewsData != null && cachedNewsData.News != null)
			{
				var news = cachedNewsData.News;
				foreach (var singleNews in news)
				{
					if (singleNews.Timestamp == timeStamp)
					{
						singleNews.IsNotRead = false;
						Save();
						break;
					}
				}
			}
			CheckUnreadNews();
		}

		public void Save()
		{
			if (cachedNewsData != null && cachedNewsData.News != null)
			{
				File.WriteAllText(Path.Combine(pathToStorage, NEWS_FILE_NAME), JsonUtility.ToJson(cachedNewsData));
			}
		}

		/// <summary>
		/// Resets both collections, so LoadNewsData has to run again afterwards to restore the
		/// saved items. Any downloaded images for the current language are deleted here.
		/// </summary>
		public void Init()
		{
			cachedNewsData = null;
			newsData = null;
			rootURL = LocalizationManager.GetLocalizedURL(baseURL);
			pathToStorage = GetPathToStorage();

			if (!Directory.Exists(pathToStorage))
			{
				Directory.CreateDirectory(pathToStorage);
			}
			pathToImages = GetPathToImages();
			if (Directory.Exists(pathToImages))
			{
				Directory.Delete(pathToImages,true);
			}
		}

		public void LoadNewsData()
		{
			var path = Path.Combine(pathToStorage, NEWS_FILE_NAME);
			if (File.Exists(path))
			{
				string json = File.ReadAllText(path);
				// A file that fails to parse is logged and deleted, so it is not read again later.
				try
				{
					cachedNewsData = JsonUtility.FromJson<NewsCollection>(json);
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					File.Delete(path);
				}
			}
		}

		public void CheckNews()
		{
			Director.Instance.StartCoroutine(PrivateCheckNews());
		}

		public void UnloadResources()
		{
			_dataCache.ClearMemoryCache();
		}

		private void CheckUnreadNews()
		{
			bool unreadNews  = false;
			if (cachedNewsData != null && cachedNewsData.News != null)
			{
				var news = cachedNewsData.News;
				foreach (var singleNews in news)
				{
					if (singleNews.IsNotRead)
					{
						unreadNews = true;
						break;
					}
				}
			}
			hasUnreadNews.Set(unreadNews);
		}

		private IEnumerator PrivateCheckNews()
		{
			// Skips the download when no localized URL was resolved or a request is still pending.
			// Images and the unread flag are still refreshed from the data already held.
			if (!string.IsNullOrEmpty(rootURL) && webRequest == null)
			{
				webRequest = new WWW(rootURL + "/" + NEWS_FILE_NAME);
				yield return webRequest;

				// On a request error or a parse failure, newsData keeps its earlier value. That
				// value is null after Init, so loadData then falls back to the cached items.
				if (webRequest.error == null)
				{
					try
					{
						newsData = JsonUtility.FromJson<NewsCollection>(webRequest.text);
					}
					catch (System.Exception e)
					{
						Log.e("News data can't be parsed {0} | {1}", webRequest.text, e);
					}
				}
				else
				{
					Log.e("News error {0}", webRequest.error);
				}
				webRequest.Dispose();
				webRequest = null;
			}
			yield return loadData();
			CheckUnreadNews();
		}

		private IEnumerator loadData()
		{
			// Starts true; loadImages clears it when a collection is null or any image fails to
			// load.
			allImagesAreLoaded = true;
			yield return loadImages(newsData);
			if (newsData != null && newsData.News != null)
			{
				var news = newsData.News;
				if (cachedNewsData != null && cachedNewsData.News != null)
				{
					var cachedNews = cachedNewsData.News;
					// An item is unread unless a cached item has the same timestamp and equal
					// content. For example, cached {100, "A"} and fresh {100, "B"} give unread.
					for (int i = 0; i < news.Length; ++i)
					{
						news[i].IsNotRead = true;
						for (int j = 0; j < cachedNews.Length; ++j)
						{
							if (news[i].Timestamp == cachedNews[j].Timestamp)
							{
								news[i].IsNotRead = !news[i].Equals(cachedNews[j]);
								break;
							}
						}
					}
				}
				else
				{
					// With nothing cached, every fresh item counts as unread.
					for (int i = 0; i < news.Length; ++i)
						news[i].IsNotRead = true;
				}
				cachedNewsData = newsData;
				File.WriteAllText(Path.Combine(pathToStorage, NEWS_FILE_NAME), JsonUtility.ToJson(newsData));
				// Collects both keys that loadImages passes for each image, the bare filename and
				// the full URL, and hands them to RemoveFromCacheUnusedData.
				var toSave = new List<string>();
				foreach (var singleNews in cachedNewsData.News)
				{
					if (!string.IsNullOrEmpty(singleNews.ImageFilename))
					{
						toSave.Add(singleNews.ImageFilename);
						toSave.Add(rootURL + "/Images/" + singleNews.ImageFilename);
					}
				}
				_dataCache.RemoveFromCacheUnusedData(toSave);
			}
			else
			{
				// No fresh data, so the previously saved items get their images instead.
				yield return loadImages(cachedNewsData);
			}
		}

		private IEnumerator loadImages(NewsCollection newsCollection)
		{
			if (newsCollection != null)
			{
				foreach (var news in newsCollection.News)
				{
					if (!string.IsNullOrEmpty(news.ImageFilename))
					{
						// The full URL comes first and the bare filename second.
						var urls = new[] {rootURL + "/Images/" + news.ImageFilename, news.ImageFilename};
						var tempLoader = DataLoader.LoadAsync<Sprite>(_dataCache, urls, null, null, true, false);
						yield return tempLoader;
						bool canCreateSprite = true;
						canCreateSprite = tempLoader != null && tempLoader.Object != null;
						// One failed image makes the flag false for the rest of the pass, and that
						// item's Image stays as it was.
						allImagesAreLoaded &= canCreateSprite;
						if (canCreateSprite)
						{
							news.Image = tempLoader.Object;
						}
					}
				}
			}
			else
			{
				allImagesAreLoaded = false;
			}
		}
	}
}
