/*
 * Base of the MonoBehaviours of which one instance lives for the whole run: Instance finds it, or
 * makes it on a new object that survives scene loads. Init runs once, when it wakes.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T sInstance;

	public static bool Exists
	{
		get { return sInstance != null; }
	}

	public static T Instance
	{
		get
		{
			if (sInstance == null)
				new GameObject(typeof(T).Name).AddComponent<T>();
			return sInstance;
		}
	}

	protected void Awake()
	{
		if (sInstance != null && sInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		sInstance = (T)this;
		Init();
	}

	protected virtual void Init()
	{
	}

	protected virtual void OnApplicationQuit()
	{
	}

	protected virtual void OnDestroy()
	{
		if (sInstance == this)
			sInstance = null;
	}
}
