/*
 * The objects made from prefabs, kept for reuse (one pool a scene, see NotSingleton). Spawn gives
 * an instance of the prefab at an "Assets/..." path (loaded through the ResourceSystem): a free
 * one of that prefab when the pool has one, else a new copy; Despawn hides an instance and keeps
 * it, under the pool's object, for the next Spawn. SafeDespawn returns an object to the pool that
 * made it, or destroys it when no pool did. Preload makes instances ahead of their use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client
{
	public class GameObjectsPool : NotSingleton<GameObjectsPool>
	{
		/// <summary>
		/// The prefab path of every instance a live pool made, and that pool.
		/// </summary>
		private static readonly Dictionary<GameObject, KeyValuePair<GameObjectsPool, string>> sSpawned = new Dictionary<GameObject, KeyValuePair<GameObjectsPool, string>>();

		private readonly Dictionary<string, Stack<GameObject>> freeObjects = new Dictionary<string, Stack<GameObject>>();

		/// <summary>
		/// An active instance of the prefab (a kept one first), at the scene root; null when the
		/// prefab does not load.
		/// </summary>
		public GameObject Spawn(string path)
		{
			return Spawn(path, false, true);
		}

		/// <summary>
		/// Spawn, giving the component of the instance; underPool leaves the instance under the
		/// pool's object instead of the scene root, activate false gives it inactive. Null when the
		/// prefab does not load or lacks the component (the instance then goes back to the pool).
		/// </summary>
		public T SpawnAndReturnComponent<T>(string path, bool underPool = false, bool activate = true) where T : Component
		{
			GameObject instance = Spawn(path, underPool, activate);
			if (instance == null)
			{
				return null;
			}
			T component = instance.GetComponent<T>();
			if (component == null)
			{
				Log.e("GameObjectsPool: {0} has no {1}", path, typeof(T).Name);
				Despawn(instance);
			}
			return component;
		}

		/// <summary>
		/// Makes instances of the prefab until the pool keeps count free ones.
		/// </summary>
		public void Preload(string path, int count)
		{
			var made = new List<GameObject>();
			while (FreeCount(path) + made.Count < count)
			{
				GameObject instance = Create(path);
				if (instance == null)
				{
					break;
				}
				made.Add(instance);
			}
			foreach (GameObject instance in made)
			{
				Despawn(instance);
			}
		}

		/// <summary>
		/// Hides the instance and keeps it for reuse (in the pool that made it); an object no pool
		/// made is destroyed.
		/// </summary>
		public void Despawn(GameObject instance)
		{
			if (instance == null)
			{
				return;
			}
			KeyValuePair<GameObjectsPool, string> owner;
			if (!sSpawned.TryGetValue(instance, out owner) || owner.Key == null)
			{
				sSpawned.Remove(instance);
				Destroy(instance);
				return;
			}
			if (owner.Key != this)
			{
				owner.Key.Despawn(instance);
				return;
			}
			instance.SetActive(false);
			instance.transform.SetParent(transform, false);
			Stack<GameObject> free;
			if (!freeObjects.TryGetValue(owner.Value, out free))
			{
				free = new Stack<GameObject>();
				freeObjects[owner.Value] = free;
			}
			if (!free.Contains(instance))
			{
				free.Push(instance);
			}
		}

		/// <summary>
		/// Back to the pool that made the object, or destroyed when none did (or it is gone).
		/// </summary>
		public static void SafeDespawn(GameObject instance)
		{
			if (instance == null)
			{
				return;
			}
			KeyValuePair<GameObjectsPool, string> owner;
			if (sSpawned.TryGetValue(instance, out owner) && owner.Key != null)
			{
				owner.Key.Despawn(instance);
			}
			else
			{
				sSpawned.Remove(instance);
				Destroy(instance);
			}
		}

		private GameObject Spawn(string path, bool underPool, bool activate)
		{
			GameObject instance = null;
			Stack<GameObject> free;
			if (freeObjects.TryGetValue(path, out free))
			{
				// Kept instances destroyed meanwhile (with their parent, say) are skipped.
				while (instance == null && free.Count > 0)
				{
					instance = free.Pop();
				}
			}
			if (instance == null)
			{
				instance = Create(path);
				if (instance == null)
				{
					return null;
				}
			}
			instance.transform.SetParent(underPool ? transform : null, false);
			instance.SetActive(activate);
			return instance;
		}

		private GameObject Create(string path)
		{
			if (!ResourceSystem.Exists)
			{
				Log.e("GameObjectsPool: no ResourceSystem to load {0}", path);
				return null;
			}
			GameObject prefab = ResourceSystem.Instance.LoadAsset<GameObject>(path);
			if (prefab == null)
			{
				Log.e("GameObjectsPool: no prefab at {0}", path);
				return null;
			}
			ForgetDestroyed();
			GameObject instance = Instantiate(prefab, transform);
			sSpawned[instance] = new KeyValuePair<GameObjectsPool, string>(this, path);
			return instance;
		}

		/// <summary>
		/// Drops the instances destroyed by other means (with their parent, say).
		/// </summary>
		private static void ForgetDestroyed()
		{
			var destroyed = new List<GameObject>();
			foreach (GameObject instance in sSpawned.Keys)
			{
				if (instance == null)
				{
					destroyed.Add(instance);
				}
			}
			foreach (GameObject instance in destroyed)
			{
				sSpawned.Remove(instance);
			}
		}

		private int FreeCount(string path)
		{
			Stack<GameObject> free;
			return freeObjects.TryGetValue(path, out free) ? free.Count : 0;
		}

		private void OnDestroy()
		{
			var mine = new List<GameObject>();
			foreach (KeyValuePair<GameObject, KeyValuePair<GameObjectsPool, string>> spawned in sSpawned)
			{
				if (spawned.Value.Key == this)
				{
					mine.Add(spawned.Key);
				}
			}
			foreach (GameObject instance in mine)
			{
				sSpawned.Remove(instance);
			}
		}
	}
}
