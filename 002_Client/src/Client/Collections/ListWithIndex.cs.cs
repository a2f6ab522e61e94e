/*
 * Keeps a Unity-serializable list of values alongside a dictionary keyed by each value's Key, so
 * lookups go by key while order and serialization come from the list. Only the list is serialized.
 * The dictionary is rebuilt from it in OnAfterDeserialize, which the constructor also calls. Add,
 * Remove and MergeOverwrite update both together so they stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Collections
{
	[System.Serializable]
	public class ListWithIndex<K, V> : ISerializationCallbackReceiver, IEnumerable<V> where V : GetKey<K> where K : System.IEquatable<K>
	{
		[SerializeField]
		protected List<V> values;
		private Dictionary<K, V> map;
		public ListWithIndex():this(null)
		{ }

		public ListWithIndex(IEnumerable<V> values)
		{
			this.values = values != null ? new List<V>(values) : new List<V>();
			this.OnAfterDeserialize();
		}

		/// <summary>
		/// Only replaces keys that first already holds; keys found only in second are dropped. Each
		/// replaced value moves to the end of the list. first is changed in place and returned.
		/// </summary>
		public static LWI MergeOverwrite<LWI>(LWI first, LWI second) where LWI : ListWithIndex<K, V>
		{
			if (first == null)
			{
				return second;
			}
			if (second == null)
			{
				return first;
			}

			foreach (var v in second)
			{
				if (first.map.ContainsKey(v.Key))
				{
					first.Remove(v.Key);
					first.Add(v);
				}
			}

			return first;
		}

		public void OnAfterDeserialize()
		{
			map = new Dictionary<K, V>();
			if (values != null)
			{
				for (int i = 0, c = values.Count; i < c; i++)
				{
					// If the list holds duplicate keys, the later one wins in the map, while both
					// stay in the list and in Count.
					map[values[i].Key] = values[i];
				}
			}
		}

		public void OnBeforeSerialize()
		{ }

		public V this[K key]
		{
			get
			{
				V res;
				if (map.TryGetValue(key, out res))
				{
					return res;
				}
				// A missing key returns default, which is null for reference types.
				return default(V);
			}
		}

		

		public virtual void Add(V v)
		{
			// A value whose key is already present is ignored, so the first value added for a key
			// is kept.
			if (!map.ContainsKey(v.Key))
			{
				map[v.Key] = v;
				values.Add(v);
			}

		}

		public void Remove(K key)
		{
			map.Remove(key);
			// Removes every list entry with this key, including duplicates left by
			// deserialization.
			values.RemoveAll(v => v.Key.Equals(key));
		}

		public int Count
		{
			get { return values.Count; }
		}

		public IEnumerator<V> GetEnumerator()
		{
			foreach (var v in values)
				yield return v;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
