/*
 * Caches objects either by key or by type through ThreadSingleton-based holders. In both cases the
 * factory runs only when nothing is cached yet.
 */
using System.Collections.Generic;

namespace Shared
{
	public class ThreadCache
	{
		public delegate T ObjectFactory<out T>();

		public static T GetOrCreate<TK,T>(TK key, ObjectFactory<T> factory)
		{
			return ThreadDictionary<TK,T>.GetOrCreate(key, factory);
		}

		public static T GetOrCreateByType<T>(ObjectFactory<T> factory)
		{
			return ThreadBox<T>.GetOrCreate(factory);
		}

		/// <summary>
		/// Each TK, T pair gets its own holder and its own dictionary.
		/// </summary>
		private class ThreadDictionary<TK, T> : ThreadSingleton<ThreadDictionary<TK, T>>
		{
			readonly Dictionary<TK, T> dict = new Dictionary<TK, T>();

			public static T GetOrCreate(TK key, ObjectFactory<T> factory)
			{
				T value;
				// A miss calls factory once and stores the result, even a null one, so later calls
				// with the same key reuse it.
				if (!Instance.dict.TryGetValue(key, out value))
				{
					value = factory();
					Instance.dict[key] = value;
				}
				return value;
			}

			protected override void Dispose()
			{
				dict.Clear();
			}
		}

		private class ThreadBox<T> : ThreadSingleton<ThreadBox<T>>
		{
			private T poolObject;

			public static T GetOrCreate(ObjectFactory<T> factory)
			{
				// A null result is not kept as a hit, so factory runs again on the next call.
				var value = Instance.poolObject;
				if (value == null)
				{
					value = factory();
					Instance.poolObject = value;
				}
				return value;
			}

			/// <summary>
			/// Drops the cached object so that the next GetOrCreate rebuilds it.
			/// </summary>
			protected override void Dispose()
			{
				poolObject = default(T);
			}
		}
	}

}
