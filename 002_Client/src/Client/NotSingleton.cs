/*
 * Base of the MonoBehaviours of which each scene has its own one (pools, per-scene managers):
 * InstanceForScene gives the scene's instance, made on a new object of the active scene when the
 * scene has none yet (or it was destroyed). An invalid scene (the scene of an object not in any)
 * means the active one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Client
{
	public abstract class NotSingleton<T> : MonoBehaviour where T : NotSingleton<T>
	{
		private static readonly Dictionary<Scene, T> sInstances = new Dictionary<Scene, T>();

		public static T InstanceForScene(Scene scene)
		{
			if (!scene.IsValid())
			{
				scene = SceneManager.GetActiveScene();
			}
			T instance;
			if (!sInstances.TryGetValue(scene, out instance) || instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
				sInstances[scene] = instance;
			}
			return instance;
		}
	}
}
