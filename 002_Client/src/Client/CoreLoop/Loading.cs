/*
 * The core loop's Loading state: starts the resource system (anew when the parameters say
 * ReloadResourceSystem) over the caches of its downloaded files, waits until it is ready, loads every bundle, then the game data the
 * logic needs (the logic blobs) and the hash of the important resources the login
 * reports, and starts the sound system (whose banks the resource system's files hold); the loads
 * go to the statistics. Then it goes on to Authorization, which leads to the meta server and the
 * main menu.
 */
using Services.Statistic;

namespace Client.CoreLoop
{
	public class Loading : BaseState<CoreLoopStateMachine, CoreLoopState>
	{
		private bool mBundlesRequested;
		private bool mLoaded;

		public Loading(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mBundlesRequested = false;
			mLoaded = false;
			LoadingParameters parameters = _context.GetParameters<LoadingParameters>();
			ResourceFilesCache.Init();
			ResourceSystem.Initialize(null, _context.StatisticProv.Assets, parameters.ReloadResourceSystem);
		}

		public override void Execute(float deltaTime)
		{
			if (mLoaded)
			{
				mLoaded = false;
				_context.SwitchState(CoreLoopState.Authorization, new AuthorizationParameters { NextState = CoreLoopState.MetaServerConnect, BlockUI = true });
				return;
			}
			if (mBundlesRequested || !ResourceSystem.Instance.IsReady)
				return;

			mBundlesRequested = true;
			ResourceSystem.Instance.LoadAllBundles(() =>
			{
				ResourceSystem.Instance.RefreshImportantResourceHash();
				ResourceSystem.Instance.ReloadBlobs();
				// The sound system starts when first asked for.
				_ = Client.Sound.SoundSystem.Instance;
				Log.i("Resources loaded");
				mLoaded = true;
			});
		}
	}
}
