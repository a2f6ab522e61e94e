/*
 * The game's statistics (IStatisticProvider): every channel sends its events through one sender
 * (StatisticsSender over StatisticsTransport, to the game server's statistics gate). The common
 * channel sends the event classes it is given (IO.Swagger.Model), the account's registration as
 * RegAccount and metrics as Metric; the other channels send each call as an event named after it,
 * its arguments as fields, the player's id, name and session with it; an End call carries the
 * milliseconds since its Begin (durationMs). The social network events go to Facebook's app
 * events. Events wait until Start.
 */
using System.Collections.Generic;
using Client.CoreLoop;
using IO.Swagger.Model;
using Services.Statistic.Gate;
using Shared;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol;
using Telemetry;
using static UISystem.Constants;

namespace Services.Statistic
{
	/// <summary>
	/// One object serves as every statistics channel except the common one: each channel property
	/// returns this instance, and the common channel is the nested CommonStatistics. Both share one
	/// sender and one transport. Since the constructor pauses the transport, events raised before
	/// Start are held there and only posted once Start runs.
	/// </summary>
	public sealed class StatisticProvider : IStatisticProvider, IUIStatistic, IPromoCodeActivation, IBattleStatistic, IFacebookStatistic,
		ISocialNetworkStatistic, IAssetStatistic, IMetaStatistic, IMatchMakerStatistic, ITutorialStatistic
	{
		/// <summary>
		/// These flags make each named event carry playerId, playerName and sessionOrderId. The
		/// player's level is left out here; only the Metric events carry it, as their own Level
		/// field.
		/// </summary>
		private const StatisticExtraDataFlags PLAYER = StatisticExtraDataFlags.PlayerId | StatisticExtraDataFlags.PlayerName | StatisticExtraDataFlags.SessionOrderId;

		/// <summary>
		/// The transport is kept so that Start can unpause it. CommonStatistics.OnApplicationPause
		/// sets the same pause flag on this same transport, so whichever of the two calls runs last
		/// decides whether events wait or go.
		/// </summary>
		private readonly IStatisticsTransport mTransport;
		private readonly StatisticsSender mSender;
		private readonly CommonStatistics mCommon;
		/// <summary>
		/// This is true from BeginEnterPromocodeActivation until the next EndPromocodeActivation.
		/// Cancel reads it so that it only sends an End while an activation is open.
		/// </summary>
		private bool mPromocodeActivation;

		/// <summary>
		/// The parts are built in this order so the sender and the common channel share one paused
		/// transport. The transport reads playerData.PlayerID through the lambda each time an event
		/// is handed to it, not once here.
		/// </summary>
		public StatisticProvider(IPlayerData playerData, System.Func<IFacebookEventsProvider> facebookEvents)
		{
			var playerInfo = new PlayerInfoProvider(playerData);
			mTransport = new StatisticsTransport(() => playerData.PlayerID);
			// Pausing comes before anything can send, so every event raised ahead of Start waits
			// in the transport's list.
			mTransport.Pause(true);
			mSender = new StatisticsSender(mTransport, playerInfo);
			mCommon = new CommonStatistics(mSender, mTransport, playerInfo, facebookEvents);
		}

		public IUIStatistic UiStatistic { get { return this; } }
		public IPromoCodeActivation PromoCodeActivation { get { return this; } }
		public ICommonStatistics CommonStatistic { get { return mCommon; } }
		public IBattleStatistic BattleStatistic { get { return this; } }
		public IFacebookStatistic Facebook { get { return this; } }
		public ISocialNetworkStatistic SocialNetworkStatistic { get { return this; } }
		public IAssetStatistic Assets { get { return this; } }
		public IMetaStatistic Meta { get { return this; } }
		public IMatchMakerStatistic MatchMaker { get { return this; } }
		public ITutorialStatistic Tutorial { get { return this; } }

		public void Start()
		{
			// Unpausing posts the waiting events in the order they were raised, each on its own
			// request, and then empties the list.
			mTransport.Pause(false);
		}

		private void Send(string evt, Dictionary<string, object> fields)
		{
			// Every event sent by name goes through here, so each one gets the PLAYER fields.
			mSender.Send(evt, fields, PLAYER);
		}

		/// <summary>An End event: its fields and the milliseconds since the Begin of the same key.</summary>
		private void SendEnd(string evt, string key, Dictionary<string, object> fields)
		{
			// The key is rebuilt exactly as the matching Begin pushed it. For example,
			// BeginBundleLoad with name "ui" pushes "endBundleLoadui", and EndBundleLoad with "ui"
			// pops the same key. With no Begin, or a second End, durationMs is 0. The caller's
			// dictionary is changed in place.
			fields["durationMs"] = mCommon.PopTimeTracking(evt + key);
			Send(evt, fields);
		}

		#region IUIStatistic

		void IUIStatistic.ShowWindow(WindowType windowType, string extraData)
		{
			// ShowWindow goes as an event class, so its JSON field names come from ShowWindow's
			// DataMember attributes and not from literal keys like hideWindow's "name".
			mCommon.SendEvent(new ShowWindow { Name = windowType.ToString(), ExtraData = extraData }, PLAYER);
		}

		void IUIStatistic.HideWindow(WindowType windowType)
		{
			Send("hideWindow", new Dictionary<string, object> { { "name", windowType.ToString() } });
		}

		void IUIStatistic.BeginDailyEvent(string tag)
		{
			// The tracking is pushed before the event is sent. A second Begin with the same tag
			// overwrites the start, so the End measures from the later Begin.
			mCommon.PushTimeTracking("endDailyEvent" + tag);
			Send("beginDailyEvent", new Dictionary<string, object> { { "tag", tag } });
		}

		void IUIStatistic.EndDailyEvent(string tag, bool status)
		{
			SendEnd("endDailyEvent", tag, new Dictionary<string, object> { { "tag", tag }, { "status", status } });
		}

		#endregion

		#region IPromoCodeActivation

		void IPromoCodeActivation.BeginEnterPromocodeActivation()
		{
			mPromocodeActivation = true;
			mCommon.PushTimeTracking("endPromocodeActivation");
			Send("beginPromocodeActivation", new Dictionary<string, object>());
		}

		void IPromoCodeActivation.EndPromocodeActivation(string promoCode, bool status)
		{
			mPromocodeActivation = false;
			// string.Empty keeps the key at "endPromocodeActivation", the exact one that
			// BeginEnterPromocodeActivation pushed.
			SendEnd("endPromocodeActivation", string.Empty, new Dictionary<string, object> { { "promoCode", promoCode }, { "status", status } });
		}

		void IPromoCodeActivation.CancelPromocodeActivationIfInProgress()
		{
			// Cancelling sends a real End with a null promoCode and status false. That also clears
			// the flag and pops the tracking, so a second cancel does nothing.
			if (mPromocodeActivation)
				((IPromoCodeActivation)this).EndPromocodeActivation(null, false);
		}

		#endregion

		#region IBattleStatistic

		void IBattleQualityStatistic.SendPVEStatistics(long battleId, BattleType type, int minFPS, int maxFPS, float avgFps)
		{
			// Enums are sent as their names (ToString), not as numbers, here and in every other
			// named event.
			Send("pveStatistics", new Dictionary<string, object> { { "battleId", battleId }, { "battleType", type.ToString() }, { "minFps", minFPS }, { "maxFps", maxFPS }, { "avgFps", avgFps } });
		}

		void IBattleQualityStatistic.SendPVPStatistics(long battleId, BattleType type, int minFPS, int maxFPS, float avgFps, int minPing, int maxPing, int avgPing)
		{
			Send("pvpStatistics", new Dictionary<string, object> { { "battleId", battleId }, { "battleType", type.ToString() }, { "minFps", minFPS }, { "maxFps", maxFPS }, { "avgFps", avgFps },
				{ "minPing", minPing }, { "maxPing", maxPing }, { "avgPing", avgPing } });
		}

		void IBattleStatistic.BeginBattle(BattleType type)
		{
			Send("beginBattle", new Dictionary<string, object> { { "battleType", type.ToString() } });
		}

		void IBattleStatistic.BattleSurvey(int rating, string answer, long battleID)
		{
			Send("battleSurvey", new Dictionary<string, object> { { "rating", rating }, { "answer", answer }, { "battleId", battleID } });
		}

		void IFunnelStatistic.FireFunnelEvent(string funnelName)
		{
			Send("funnel", new Dictionary<string, object> { { "name", funnelName } });
		}

		#endregion

		#region IFacebookStatistic

		void IFacebookStatistic.BeginConnect(int countNumber)
		{
			// There is no suffix on this key, so overlapping connects share one tracking: the last
			// Begin sets the start, and only the first End gets a duration.
			mCommon.PushTimeTracking("endFacebookConnect");
			Send("beginFacebookConnect", new Dictionary<string, object> { { "count", countNumber } });
		}

		void IFacebookStatistic.EndConnect(bool status, string email, string fbId)
		{
			SendEnd("endFacebookConnect", string.Empty, new Dictionary<string, object> { { "status", status }, { "email", email }, { "fbId", fbId } });
		}

		void IFacebookStatistic.BeginFriendsInvite()
		{
			mCommon.PushTimeTracking("endFriendsInvite");
			Send("beginFriendsInvite", new Dictionary<string, object>());
		}

		void IFacebookStatistic.EndFriendsInvite(bool status, string extraData, int invitesCount)
		{
			SendEnd("endFriendsInvite", string.Empty, new Dictionary<string, object> { { "status", status }, { "extraData", extraData }, { "invitesCount", invitesCount } });
		}

		#endregion

		#region ISocialNetworkStatistic

		/// <summary>
		/// Social network calls bypass the sender and the transport's pause entirely. Each call
		/// fetches the provider anew and passes its arguments straight through.
		/// </summary>
		void ISocialNetworkStatistic.LogAppLaunchedEvent() { mCommon.FacebookEventsProvider.LogAppLaunchedEvent(); }
		void ISocialNetworkStatistic.SendAchievedLevelEvent(int level) { mCommon.FacebookEventsProvider.LogAchievedLevelEvent(level); }
		void ISocialNetworkStatistic.SendAddedToCartEvent() { mCommon.FacebookEventsProvider.LogAddedToCartEvent(); }
		void ISocialNetworkStatistic.SendAddedToWishlistEvent() { mCommon.FacebookEventsProvider.LogAddedToWishlistEvent(); }
		void ISocialNetworkStatistic.SendCompletedTutorialEvent() { mCommon.FacebookEventsProvider.LogCompletedTutorialEvent(); }
		void ISocialNetworkStatistic.SendPurchasedEvent(float priceAmount, string currency, string productId) { mCommon.FacebookEventsProvider.LogPurchasedEvent(priceAmount, currency, productId); }
		void ISocialNetworkStatistic.SendBattle6EndEvent() { mCommon.FacebookEventsProvider.LogBattle6EndEvent(); }
		void ISocialNetworkStatistic.SendLogin2Event() { mCommon.FacebookEventsProvider.LogLogin2Event(); }

		#endregion

		#region IAssetStatistic

		void IAssetStatistic.BeginBundleLoad(bool fromInet, string name, bool isWiFi)
		{
			// The bundle name is part of the key, so loads of different bundles are timed
			// independently even when they overlap.
			mCommon.PushTimeTracking("endBundleLoad" + name);
			Send("beginBundleLoad", new Dictionary<string, object> { { "fromInet", fromInet }, { "name", name }, { "isWiFi", isWiFi } });
		}

		void IAssetStatistic.EndBundleLoad(bool status, bool fromInet, string name, bool isWiFi, ulong sizeInBytes, float progress)
		{
			SendEnd("endBundleLoad", name, new Dictionary<string, object> { { "status", status }, { "fromInet", fromInet }, { "name", name }, { "isWiFi", isWiFi },
				{ "sizeInBytes", sizeInBytes }, { "progress", progress } });
		}

		void IAssetStatistic.EndTutorialBallLoad()
		{
			// This event has no Begin counterpart, so it carries no durationMs.
			Send("endTutorialBallLoad", new Dictionary<string, object>());
		}

		#endregion

		#region IMetaStatistic

		void IMetaStatistic.BeginConnectMeta(string host)
		{
			// The host is part of the key, so connects to different hosts each keep their own
			// start time.
			mCommon.PushTimeTracking("endConnectMeta" + host);
			Send("beginConnectMeta", new Dictionary<string, object> { { "host", host } });
		}

		void IMetaStatistic.EndConnectMeta(string host, bool status)
		{
			SendEnd("endConnectMeta", host, new Dictionary<string, object> { { "host", host }, { "status", status } });
		}

		void IMetaStatistic.OpenSupportRequest()
		{
			Send("openSupportRequest", new Dictionary<string, object>());
		}

		#endregion

		#region IMatchMakerStatistic

		void IMatchMakerStatistic.BeginMatchmaking(BattleType battleType, MatchMakerBasketType basketType, long avgTime)
		{
			// Concatenating the enum uses its name, which matches the battleType.ToString() that
			// EndMatchmaking passes to SendEnd. Matchmaking for different battle types is timed
			// separately.
			mCommon.PushTimeTracking("endMatchmaking" + battleType);
			Send("beginMatchmaking", new Dictionary<string, object> { { "battleType", battleType.ToString() }, { "basketType", basketType.ToString() }, { "avgTime", avgTime } });
		}

		void IMatchMakerStatistic.EndMatchmaking(BattleType battleType)
		{
			SendEnd("endMatchmaking", battleType.ToString(), new Dictionary<string, object> { { "battleType", battleType.ToString() } });
		}

		void IMatchMakerStatistic.AcceptMatch(BattleType battleType, bool status, long battleId)
		{
			Send("acceptMatch", new Dictionary<string, object> { { "battleType", battleType.ToString() }, { "status", status }, { "battleId", battleId } });
		}

		#endregion

		#region ITutorialStatistic

		void ITutorialStatistic.BeginTutorialCp(int stageId, int stepId)
		{
			// The colon keeps stage/step pairs apart: stage 1 step 25 gives "endTutorialCp1:25",
			// while stage 12 step 5 gives "endTutorialCp12:5". EndTutorialCp builds the same
			// "stage:step" suffix.
			mCommon.PushTimeTracking("endTutorialCp" + stageId + ":" + stepId);
			Send("beginTutorialCp", new Dictionary<string, object> { { "stageId", stageId }, { "stepId", stepId } });
		}

		void ITutorialStatistic.EndTutorialCp(int stageId, int stepId)
		{
			SendEnd("endTutorialCp", stageId + ":" + stepId, new Dictionary<string, object> { { "stageId", stageId }, { "stepId", stepId } });
		}

		void ITutorialStatistic.BeginNickRename()
		{
			mCommon.PushTimeTracking("endNickRename");
			Send("beginNickRename", new Dictionary<string, object>());
		}

		void ITutorialStatistic.EndNickRename(string newName, string oldName, bool status)
		{
			SendEnd("endNickRename", string.Empty, new Dictionary<string, object> { { "newName", newName }, { "oldName", oldName }, { "status", status } });
		}

		#endregion

		/// <summary>The common channel: event classes, telemetry, metrics, time trackings and the account's life.</summary>
		private sealed class CommonStatistics : ICommonStatistics
		{
			private readonly IStatisticsSender mSender;
			private readonly IStatisticsTransport mTransport;
			/// <summary>
			/// This maps a tracking key to the UTC time of its latest push. Each key holds only one
			/// start.
			/// </summary>
			private readonly Dictionary<string, System.DateTime> mTrackings = new Dictionary<string, System.DateTime>();
			private readonly System.Func<IFacebookEventsProvider> mFacebookEvents;

			public CommonStatistics(IStatisticsSender sender, IStatisticsTransport transport, IPlayerInfoProvider playerInfo, System.Func<IFacebookEventsProvider> facebookEvents)
			{
				mSender = sender;
				mTransport = transport;
				PlayerInfoProvider = playerInfo;
				mFacebookEvents = facebookEvents;
			}

			public IPlayerInfoProvider PlayerInfoProvider { get; private set; }
			/// <summary>
			/// The factory is called on every access, so each social network event asks for the
			/// provider current at that moment.
			/// </summary>
			public IFacebookEventsProvider FacebookEventsProvider { get { return mFacebookEvents(); } }

			public void OnApplicationPause(bool value)
			{
				// Pausing makes later events wait in the transport; resuming posts them. The same
				// flag is the one that Start clears.
				mTransport.Pause(value);
			}

			public void SendEvent(ClientEvent clientEvent, StatisticExtraDataFlags flags = StatisticExtraDataFlags.None)
			{
				mSender.Send(clientEvent, flags);
			}

			public void SendTelemetry(TelemetryKey key, TelemetryData data)
			{
				mSender.SendTelemetry(key, data);
			}

			public void AddMetric(string metricId)
			{
				// A metric always counts 1 and records the player's level at send time. Its only
				// added field is playerId.
				SendEvent(new Metric { MetricId = metricId, Value = 1, Level = PlayerInfoProvider.PlayerLevel }, StatisticExtraDataFlags.PlayerId);
			}

			public void PushTimeTracking(string evt)
			{
				// Pushing an existing key replaces its start time rather than nesting a second
				// one.
				mTrackings[evt] = System.DateTime.UtcNow;
			}

			/// <summary>The milliseconds since the push of evt; 0 without one.</summary>
			public long PopTimeTracking(string evt)
			{
				System.DateTime start;
				if (!mTrackings.TryGetValue(evt, out start))
					return 0;
				mTrackings.Remove(evt);
				// The entry is removed first, so a repeated pop returns 0. The cast drops the
				// fraction: 1234.9 ms becomes 1234.
				return (long)(System.DateTime.UtcNow - start).TotalMilliseconds;
			}

			public void AccountDeleted(long playerId)
			{
				// The deleted account's id goes in PrevPlayerId. The PlayerId flag adds the id the
				// player data holds when this is sent.
				SendEvent(new MigrateAccount { PrevPlayerId = playerId }, StatisticExtraDataFlags.PlayerId);
			}

			public void RegisterAccountCompleted(long playerId)
			{
				SendEvent(new RegAccount { Status = true }, StatisticExtraDataFlags.PlayerId);
			}

			public void RegisterAccountFailed()
			{
				// No flags are passed, so this event carries no playerId field. The transport
				// still uses the player's id as the event's key.
				SendEvent(new RegAccount { Status = false });
			}

			public void RestartForNewAccount()
			{
				// Clearing the trackings makes any End that arrives after the restart report a
				// durationMs of 0.
				mTrackings.Clear();
			}

			public void LoginAccountCompleted(long playerId)
			{
				// A login is sent as the Metric "login", the same way AddMetric("login") would
				// send it.
				SendEvent(new Metric { MetricId = "login", Value = 1, Level = PlayerInfoProvider.PlayerLevel }, StatisticExtraDataFlags.PlayerId);
			}
		}

		/// <summary>The player's fields the events carry, from the player's data.</summary>
		private sealed class PlayerInfoProvider : IPlayerInfoProvider
		{
			private readonly IPlayerData mPlayerData;

			public PlayerInfoProvider(IPlayerData playerData)
			{
				mPlayerData = playerData;
			}

			/// <summary>
			/// Each property reads the player data on every access, so an event carries the values
			/// current when it is sent.
			/// </summary>
			public string PlayerName { get { return mPlayerData.CommonData.Get().PlayerName; } }
			public long PlayerID { get { return mPlayerData.PlayerID; } }
			public string FacebookId { get { return mPlayerData.PlayerInfo.Get().FacebookID; } }
			public int SyncPvPBattles { get { return mPlayerData.CommonData.Get().SyncPvpBattles; } }
			public int AsyncPvPBattles { get { return mPlayerData.CommonData.Get().AsyncPvpBattles; } }
			/// <summary>
			/// The level is narrowed to short to fit the interface's type.
			/// </summary>
			public short PlayerLevel { get { return (short)mPlayerData.CommonData.Get().PlayerLevel; } }
			public IDLong<IClient> PlayerIDLong { get { return IDLong<IClient>.DeserializeFrom(PlayerID); } }
			public int SessionOrderId { get { return mPlayerData.CommonData.Get().SessionOrderId; } }
			public AccountType AccountType { get { return mPlayerData.CommonData.Get().AccountType; } }
		}
	}
}
