/*
 * Stand-in for the Unity engine (not the engine): Resources and TextAsset. Resources.Load reads
 * the files under Application.dataPath/Resources (that is, Assets/Resources): a path names a file
 * without its extension. Text and binary files (.txt .bytes .json .xml .csv .yaml .html .htm .fnt)
 * load as a TextAsset; any other kind of file loads as nothing (null) for now. A file loads once:
 * later loads give the same object until it is destroyed. LoadAsync loads at once and gives a
 * finished ResourceRequest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] mBytes;
		private string mText;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			mText = text ?? string.Empty;
			mBytes = Encoding.UTF8.GetBytes(mText);
		}

		internal TextAsset(byte[] bytes, string name)
		{
			mBytes = bytes;
			this.name = name;
		}

		/// <summary>The contents read as UTF-8 (a byte order mark is dropped).</summary>
		public string text
		{
			get
			{
				if (mText == null)
				{
					using (var reader = new StreamReader(new MemoryStream(mBytes), Encoding.UTF8, true))
						mText = reader.ReadToEnd();
				}
				return mText;
			}
		}

		public byte[] bytes { get { return mBytes; } }

		public override string ToString()
		{
			return text;
		}
	}

	/// <summary>An asset load of Resources.LoadAsync; asset is null when nothing was found.</summary>
	public class ResourceRequest : AsyncOperation
	{
		private readonly Object mAsset;

		internal ResourceRequest(Object asset)
		{
			mAsset = asset;
			SetDone();
		}

		public Object asset { get { return mAsset; } }
	}

	public static partial class Resources
	{
		private static readonly HashSet<string> sTextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			".txt", ".bytes", ".json", ".xml", ".csv", ".yaml", ".html", ".htm", ".fnt",
		};

		private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		private static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			lock (Object.All)
				return Object.All.FindAll(o => type.IsInstanceOfType(o)).ToArray();
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>The asset at path (no extension) under Assets/Resources that is of the type, or null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
			string folder = Path.GetDirectoryName(full);
			string stem = Path.GetFileName(full);
			if (!Directory.Exists(folder))
				return null;
			string[] files = Directory.GetFiles(folder, stem + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) != stem)
					continue;
				Object asset = LoadFile(file);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		/// <summary>Load, done at once: the request is finished when it is returned.</summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest(Load(path, typeof(T)));
		}

		/// <summary>Every asset of the type in the folder (and its subfolders) under Assets/Resources.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var result = new List<T>();
			string folder = Path.Combine(Root, (path ?? string.Empty).Replace('/', Path.DirectorySeparatorChar));
			if (!Directory.Exists(folder))
				return result.ToArray();
			string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				T asset = LoadFile(file) as T;
				if (asset != null)
					result.Add(asset);
			}
			return result.ToArray();
		}

		private static Object LoadFile(string file)
		{
			if (!sTextExtensions.Contains(Path.GetExtension(file)))
				return null;
			lock (sLoaded)
			{
				Object asset;
				if (sLoaded.TryGetValue(file, out asset) && asset != null)
					return asset;
				asset = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
				sLoaded[file] = asset;
				return asset;
			}
		}
	}
}
