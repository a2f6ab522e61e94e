using IO.Swagger.Model;
using MapLogic;

namespace Services.Statistic
{
	/// <summary>
	/// Analytics entry point for events, metrics, paired time trackings and account lifecycle.
	/// </summary>
	public interface ICommonStatistic
	{
		IPlayerInfoProvider PlayerInfoProvider { get; }

		void OnApplicationPause(bool value);

		/// <summary>
		/// Send event.
		/// </summary>
		void SendEvent(ClientEvent clientEvent, StatisticExtraDataFlags flags = StatisticExtraDataFlags.None);

		/// <summary>
		/// Добавляет метрику.
		/// </summary>
		void AddMetric(string metricId);

		/// <summary>
		/// Добавляет в список trackings evt с текущим временем.
		/// </summary>
		void PushTimeTracking(string evt);

		/// <summary>
		/// Удаляет из списка trackings evt.
		/// </summary>
		long PopTimeTracking(string evt);

		/// <summary>
		/// Pop is meant to follow a Push with the same evt key; the returned long is the tracked
		/// result.
		/// </summary>
		void AccountDeleted(long playerId);

		void RegisterAccountCompleted(long playerId);

		void RegisterAccountFailed();

		/// <summary>
		/// Вызвать после смены аккаунта.
		/// </summary>
		void RestartForNewAccount();

		void LoginAccountCompleted(long playerId);
	}
}
