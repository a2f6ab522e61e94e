/*
 * Core-loop state that fetches a config from the configured external URL when one is set and
 * merges it into GameConfig. In every case it then switches to Init, and on a failed request the
 * existing settings stay as they were.
 */
using HttpClient;
namespace Client.CoreLoop
{
	public class LoadExternalConfig : BaseState<CoreLoopStateMachine, CoreLoopState>
	{
		public LoadExternalConfig(CoreLoopStateMachine context) : base(context)
		{
		}
			
		public override void Enter()
		{
			base.Enter();

			// The logger is set up from the current config now and reinitialised after a
			// successful override.
			Client.Battle.RegisterLogger.init(GameConfig.GetInstance());

			if (string.IsNullOrEmpty(GameConfig.GetInstance().ExternalConfigUrl.Get()))
			{
				Log.i("Skip loading external config.");
				StateMachine.SwitchState(CoreLoopState.Init, false);
				return;
			}

			Log.i("Load external config begin ...");
			// Points the shared HTTP client at the external URL; the response handler restores the
			// auth server root.
			HttpClient.HttpClient.Instance.SetUrlRoot(GameConfig.GetInstance().ExternalConfigUrl.Get());
			// An empty path requests the root URL itself.
			HttpClient.HttpClient.Instance.sendGET(string.Empty, null, _onLoadExternalConfigResponse);
		}

		private void _onLoadExternalConfigResponse(IResponse response)
		{
			Log.i("Load external config end");
			HttpClient.HttpClient.Instance.SetUrlRoot(GameConfig.GetInstance().AuthServerAddress.Get());

			if (string.IsNullOrEmpty(response.getError()))
			{
				GameConfig.GetInstance().Override(response.getContent());
				Client.Battle.RegisterLogger.reinit(GameConfig.GetInstance());
			}
			else
			{
				Log.e("HTTP Error occured, {0} - {1}", response.getStatusCode(), response.getError());
				if (response.getContent() != null)
				{
					Log.i(response.getContent());
				}
			}

			// Success and failure both continue to Init.
			StateMachine.SwitchState(CoreLoopState.Init, false);
		}
	}
}
