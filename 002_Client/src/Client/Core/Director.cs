/*
 * The game's composition root and its start behaviour: the first scene holds it (the player adds
 * it), and MonoSingleton<Director>.Instance finds it, or makes it where nothing placed one (the
 * bot program uses its schedulers only). It owns the game settings and the schedulers, runs
 * coroutines for plain classes and, once started as the game, the core loop (CoreLoopStateMachine,
 * from LoadExtraData). It gets the engine's Update, focus and destroy messages itself
 * (IDirectorHelperOwner names them). GlobalScheduler lives for the whole run, StateScheduler for
 * one core-loop state, Scheduler for everything else; all three are ticked every frame, then the
 * core loop's state; each fixed step goes to the core loop too (the battle runs on it).
 */
using System;
using Client.CoreLoop;
using UnityEngine;

namespace Client.Core
{
	public class Director : MonoSingleton<Director>, IDirectorHelperOwner
	{
		private CoreLoopStateMachine mCoreLoop;

		/// <summary>The core loop this Director runs; null for one made on demand.</summary>
		internal CoreLoopStateMachine CoreLoop { get { return mCoreLoop; } }

		public event Action<bool> OnApplicationFocusChanged;

		public GameConfig GameConfig
		{
			get { return GameConfig.GetInstance(); }
		}

		public Scheduler GlobalScheduler { get; private set; }

		public Scheduler StateScheduler { get; private set; }

		public Scheduler Scheduler { get; private set; }

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
			GlobalScheduler = new Scheduler();
			StateScheduler = new Scheduler();
			Scheduler = new Scheduler();
		}

		/// <summary>
		/// Starts the core loop when the scene placed this director; one made on demand (the bot
		/// program's, which BotStarter drives) only serves its schedulers.
		/// </summary>
		private void Start()
		{
			if (MadeOnDemand)
				return;
			mCoreLoop = new CoreLoopStateMachine();
			mCoreLoop.SetStartState(CoreLoopState.LoadExtraData);
		}

		public void Update()
		{
			float deltaTime = Time.deltaTime;
			GlobalScheduler.Update(deltaTime);
			StateScheduler.Update(deltaTime);
			Scheduler.Update(deltaTime);
			if (mCoreLoop != null)
				mCoreLoop.Update(deltaTime);
		}

		public void FixedUpdate()
		{
			if (mCoreLoop != null)
				mCoreLoop.FixedUpdate(Time.fixedDeltaTime);
		}

		void IDirectorHelperOwner.OnDestroy()
		{
			OnDestroy();
		}

		public void OnApplicationFocus(bool focusStatus)
		{
			if (OnApplicationFocusChanged != null)
				OnApplicationFocusChanged(focusStatus);
		}
	}
}
