/*
 * The game's composition root: it owns the game settings and the schedulers, and runs coroutines
 * for plain classes. It is a plain class; a helper behaviour on an object that survives scene loads
 * forwards the engine's Update, focus and destroy messages to it. Instance makes it on first use.
 * GlobalScheduler lives for the whole run, StateScheduler for one core-loop state, Scheduler for
 * everything else; all three are ticked every frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Client.Core
{
	public class Director : IDirectorHelperOwner
	{
		private static Director sInstance;
		private readonly DirectorHelperBehaviour mHelper;

		public event Action<bool> OnApplicationFocusChanged;

		private Director()
		{
			GlobalScheduler = new Scheduler();
			StateScheduler = new Scheduler();
			Scheduler = new Scheduler();
			var go = new GameObject("Director", typeof(DirectorHelperBehaviour));
			UnityEngine.Object.DontDestroyOnLoad(go);
			mHelper = go.GetComponent<DirectorHelperBehaviour>();
			mHelper.Owner = this;
		}

		public static Director Instance
		{
			get
			{
				if (sInstance == null)
					sInstance = new Director();
				return sInstance;
			}
		}

		/// <summary>
		/// Whether the director has been made (and not destroyed), so teardown code can skip it.
		/// </summary>
		public static bool Exists
		{
			get { return sInstance != null; }
		}

		public GameConfig GameConfig
		{
			get { return GameConfig.GetInstance(); }
		}

		public Scheduler GlobalScheduler { get; private set; }

		public Scheduler StateScheduler { get; private set; }

		public Scheduler Scheduler { get; private set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return mHelper.StartCoroutine(routine);
		}

		void IDirectorHelperOwner.Update()
		{
			float deltaTime = Time.deltaTime;
			GlobalScheduler.Update(deltaTime);
			StateScheduler.Update(deltaTime);
			Scheduler.Update(deltaTime);
		}

		void IDirectorHelperOwner.OnDestroy()
		{
			if (sInstance == this)
				sInstance = null;
		}

		void IDirectorHelperOwner.OnApplicationFocus(bool focusStatus)
		{
			if (OnApplicationFocusChanged != null)
				OnApplicationFocusChanged(focusStatus);
		}
	}

	/// <summary>
	/// Forwards the engine's messages to the director.
	/// </summary>
	public class DirectorHelperBehaviour : MonoBehaviour
	{
		public IDirectorHelperOwner Owner { get; set; }

		private void Update()
		{
			if (Owner != null)
				Owner.Update();
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			if (Owner != null)
				Owner.OnApplicationFocus(focusStatus);
		}

		private void OnDestroy()
		{
			if (Owner != null)
				Owner.OnDestroy();
		}
	}
}
