/*
 * Sends the client's statistics events through a transport: an event class (ClientEvent) goes as
 * the type its DataContract names and the JSON of its DataMembers (those left at their default are
 * not emitted); a named event goes with its fields as given. The flags add the player's fields
 * (id, name, level, session order) from the player info provider. With GameConfig's LogStatistics
 * on (the cheat panel's switch) each event is also logged.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Facebook.MiniJSON;
using IO.Swagger.Model;
using Telemetry;

namespace Services.Statistic.Gate
{
	public sealed class StatisticsSender : IStatisticsSender
	{
		private readonly IStatisticsTransport mTransport;
		private readonly IPlayerInfoProvider mPlayerInfo;

		public StatisticsSender(IStatisticsTransport transport, IPlayerInfoProvider playerInfo)
		{
			mTransport = transport;
			mPlayerInfo = playerInfo;
		}

		void IStatisticsSender.Send(ClientEvent clientEvent, StatisticExtraDataFlags flags)
		{
			var type = clientEvent.GetType();
			var contract = type.GetCustomAttribute<DataContractAttribute>();
			var fields = new Dictionary<string, object>();
			foreach (var property in type.GetProperties())
			{
				var member = property.GetCustomAttribute<DataMemberAttribute>();
				if (member == null)
					continue;
				object value = property.GetValue(clientEvent);
				var defaultValue = property.PropertyType.IsValueType ? System.Activator.CreateInstance(property.PropertyType) : null;
				if (!member.EmitDefaultValue && Equals(value, defaultValue))
					continue;
				fields[member.Name ?? property.Name] = value is System.Enum ? value.ToString() : value;
			}
			Send(contract != null && contract.Name != null ? contract.Name : type.Name, fields, flags);
		}

		void IStatisticsSender.SendTelemetry(TelemetryKey key, TelemetryData data)
		{
			Send("Telemetry", new Dictionary<string, object> { { "key", key.ToString() } }, StatisticExtraDataFlags.PlayerId);
		}

		/// <summary>An event of that type with those fields, and the player's fields the flags name.</summary>
		public void Send(string eventType, IDictionary<string, object> fields, StatisticExtraDataFlags flags)
		{
			var data = new Dictionary<string, object>(fields);
			if ((flags & StatisticExtraDataFlags.PlayerId) != 0)
				data["playerId"] = mPlayerInfo.PlayerID;
			if ((flags & StatisticExtraDataFlags.PlayerName) != 0)
				data["playerName"] = mPlayerInfo.PlayerName;
			if ((flags & StatisticExtraDataFlags.PlayerLevel) != 0)
				data["playerLevel"] = mPlayerInfo.PlayerLevel;
			if ((flags & StatisticExtraDataFlags.SessionOrderId) != 0)
				data["sessionOrderId"] = mPlayerInfo.SessionOrderId;
			string json = Json.Serialize(data);
			if (GameConfig.GetInstance().LogStatistics.Get())
				Log.i("Statistics: {0} {1}", eventType, json);
			mTransport.Event(eventType, json);
		}
	}
}
