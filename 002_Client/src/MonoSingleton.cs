/*
 * Base of the MonoBehaviours of which one instance lives for the whole run: Instance finds it, or
 * makes it on a new object that survives scene loads. Init runs once, when it wakes.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T sInstance;
	private static bool sMaking;

	public static bool Exists
	{
		get { return sInstance != null; }
	}

	public static T Instance
	{
		get
		{
			if (sInstance == null)
			{
				sMaking = true;
				try
				{
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
				finally
				{
					sMaking = false;
				}
			}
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
		MadeOnDemand = sMaking;
		Init();
	}

	/// <summary>Whether Instance made this one because nothing had placed one in the scene.</summary>
	protected bool MadeOnDemand { get; private set; }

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
