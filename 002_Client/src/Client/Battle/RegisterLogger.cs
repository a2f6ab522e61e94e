/*
 * The game's log consumers: init, at the start of the core loop, hands the log to the engine's
 * log (Debug.Log, UnityLogConsumer), once per run; reinit, after the external config changed the
 * settings, keeps that consumer.
 */
using Common.LogConsumers;

namespace Client.Battle
{
	public static class RegisterLogger
	{
		private static UnityLogConsumer sConsumer;

		public static void init(GameConfig config)
		{
			if (sConsumer != null)
				return;
			sConsumer = new UnityLogConsumer();
			Log.AddConsumer(sConsumer, true);
		}

		public static void reinit(GameConfig config)
		{
			init(config);
		}
	}
}
