/*
 * The player's data (IPlayerData) of the first generation, which PlayerDataV2 wraps, filled from
 * the game's servers: the account from the auth server (SetPlayerInfo), then what the meta server pushes on its PlayerContext command once
 * Listen has joined it to a meta connection (UpdateCommonData, UpdateHeroes: the heroes the player owns,
 * UpdateTutorialMissions, StartupData), and the reward queues
 * it sends on its RewardQueue command (CurrentItem), and the special offers it pushes on its Offer
 * command (TRIGGERED_OFFERS_INFO). HasCommonData turns true with the
 * first common data, which the meta server sends when it acknowledges the session. The artefacts
 * (with the artefacts' and items' descriptions the resource system holds), the black market, the
 * PVE missions and acts and the inventory come from their pushes too; the shop's products from the
 * answer to GetAllProducts (SetProducts). It is the
 * player's info the services read (IPlayerInfoProvider), from the account and the last common data.
 * It also holds the connection data the push notifications read (IPlayerInfo: no message of this
 * protocol tells the server's time, so its delta stays zero) and what they keep for this device in
 * PlayerPrefs (IPushNotificationDataHolder).
 */
using Client.Auth;
using Client.CoreLoop;
using UnityEngine;
using Meta.Client.Network;
using MetaGame;
using Shared;
using Shared.BinarySerializer;
using Shared.CommonData;

namespace Client
{
	/// <summary>
	/// Each push reaches this class as an IDataStruct through a handler keyed by its sub-command
	/// byte; the method casts it to the one type it expects, drops anything else, and stores the
	/// result in a BindType so that listeners hear of it. Pushes that change a held object in place
	/// (reward queues, offers, PVE missions and acts, inventory) set that same object again with
	/// true. MetaServerConnect calls Listen on each new meta connection before connecting, and then
	/// waits on HasCommonData. The two push-notification values write through to PlayerPrefs
	/// whenever they change.
	/// </summary>
	public class PlayerDataLegacy : IPlayerData, IPlayerInfo, Services.PushNotifications.IPushNotificationDataHolder, Services.Statistic.IPlayerInfoProvider
	{
		private const string PUSH_REQUEST_SHOWN = "PushNotificationRequestWasShown";
		private const string PUSH_PLAYER_ID = "PushNotificationPlayerId";
		private readonly BindType<Shared.Protocol.PlayerContext.StartupData> mStartupEvent = new BindType<Shared.Protocol.PlayerContext.StartupData>(null);
		private readonly BindType<RewardsQueues> mRewardsQueues = new BindType<RewardsQueues>(new RewardsQueues());
		private readonly BindType<System.TimeSpan> mServerTimeDelta = new BindType<System.TimeSpan>(System.TimeSpan.Zero);
		private readonly BindType<ServerInfo> mMetaServerInfo = new BindType<ServerInfo>();
		private readonly BindType<ServerInfo> mBattleServerInfo = new BindType<ServerInfo>();
		/// <summary>
		/// Read once, at construction: a stored 1 means shown, and any other stored int reads as
		/// false.
		/// </summary>
		private readonly BindType<bool> mPushRequestWasShown = new BindType<bool>(PlayerPrefs.GetInt(PUSH_REQUEST_SHOWN, 0) == 1);
		private readonly BindType<string> mPushPlayerId = new BindType<string>(PlayerPrefs.GetString(PUSH_PLAYER_ID, string.Empty));
		private readonly BindType<Shared.Protocol.PlayerContext.TutorialMissions> mTutorialMissions = new BindType<Shared.Protocol.PlayerContext.TutorialMissions>(null);
		private RewardQueuesHandler mRewardQueuesHandler;

		public PlayerDataLegacy()
		{
			// Each change is written at once, so after a restart the constructor reads back the
			// last value set; true is stored as 1 and false as 0.
			mPushRequestWasShown.TypedValueChanged += value => PlayerPrefs.SetInt(PUSH_REQUEST_SHOWN, value ? 1 : 0);
			mPushPlayerId.TypedValueChanged += value => PlayerPrefs.SetString(PUSH_PLAYER_ID, value);
		}

		private readonly BindType<PlayerInfo> mPlayerInfo = new BindType<PlayerInfo>(new PlayerInfo());
		private readonly BindType<CommonData> mCommonData = new BindType<CommonData>(new CommonData());
		/// <summary>
		/// Starts with an empty hero array rather than null, so Heroes.Get().Items can be read
		/// before the first push; SyncLobby reads its Length to choose between the hero pick and
		/// the default hero.
		/// </summary>
		private readonly BindType<Shared.Protocol.PlayerContext.Heroes> mHeroes = new BindType<Shared.Protocol.PlayerContext.Heroes>(new Shared.Protocol.PlayerContext.Heroes(new Shared.Protocol.PlayerContext.Hero[0]));
		private readonly BindType<Shared.Protocol.PlayerContext.IArtefactResearch> mArtefactResearch = new BindType<Shared.Protocol.PlayerContext.IArtefactResearch>(null);
		/// <summary>
		/// One SpecialOffersData is kept for the whole life of this object; OnTriggeredOffersInfo
		/// updates it in place and never replaces it.
		/// </summary>
		private readonly BindType<ISpecialOffersData> mOffers = new BindType<ISpecialOffersData>(new SpecialOffersData());
		private OffersHandler mOffersHandler;
		private const string FIRST_FB_REQUEST_SHOWN = "FirstFBRequestShown";
		private readonly BindType<IArtefactsData> mArtefactsData = new BindType<IArtefactsData>(null);
		private readonly BindType<Shared.Protocol.PlayerContext.IArtefactMarketSlots> mBlackMarketData = new BindType<Shared.Protocol.PlayerContext.IArtefactMarketSlots>(null);
		private readonly BindType<Shared.Meta.ItemMall.StructuredProducts> mProductsData = new BindType<Shared.Meta.ItemMall.StructuredProducts>(null);
		private readonly BindType<global::PveMissions> mPveMissions = new BindType<global::PveMissions>(null);
		private readonly BindType<global::PveActs> mPveActs = new BindType<global::PveActs>(null);
		private readonly BindType<IInventoryData> mInventoryData = new BindType<IInventoryData>(null);
		private PlayerContextHandler mHandler;
		/// <summary>
		/// The raw common push, kept for the battle and session counts of IPlayerInfoProvider;
		/// before the first push those counts come from a freshly made Common.
		/// </summary>
		private Shared.Protocol.PlayerContext.Common mCommon = new Shared.Protocol.PlayerContext.Common();

		public long PlayerID
		{
			// Comes from the account given to SetPlayerInfo by the auth flow, not from anything
			// the meta server pushes.
			get { return mPlayerInfo.Get().PlayerId; }
		}

		public IReadOnlyBindType<PlayerInfo> PlayerInfo
		{
			get { return mPlayerInfo; }
		}

		public IReadOnlyBindType<CommonData> CommonData
		{
			get { return mCommonData; }
		}

		public IReadOnlyBindType<Shared.Protocol.PlayerContext.Heroes> Heroes
		{
			get { return mHeroes; }
		}

		public IReadOnlyBindType<Shared.Protocol.PlayerContext.IArtefactResearch> ArtefactResearch
		{
			get { return mArtefactResearch; }
		}

		public IReadOnlyBindType<IArtefactsData> ArtefactsData
		{
			get { return mArtefactsData; }
		}

		public IReadOnlyBindType<Shared.Protocol.PlayerContext.IArtefactMarketSlots> BlackMarketData
		{
			get { return mBlackMarketData; }
		}

		public IReadOnlyBindType<Shared.Meta.ItemMall.StructuredProducts> ProductsData
		{
			get { return mProductsData; }
		}

		public IReadOnlyBindType<global::PveMissions> PveMissions
		{
			get { return mPveMissions; }
		}

		public IReadOnlyBindType<global::PveActs> PveActs
		{
			get { return mPveActs; }
		}

		public IReadOnlyBindType<IInventoryData> InventoryData
		{
			get { return mInventoryData; }
		}

		public IReadOnlyBindType<Shared.Protocol.PlayerContext.StartupData> StartupEvent
		{
			get { return mStartupEvent; }
		}

		public IReadOnlyBindType<RewardsQueues> RewardsQueues
		{
			get { return mRewardsQueues; }
		}

		/// <summary>The tutorial's missions, as the meta server last sent them.</summary>
		public IReadOnlyBindType<Shared.Protocol.PlayerContext.TutorialMissions> TutorialMissions
		{
			get { return mTutorialMissions; }
		}

		public IReadOnlyBindType<ISpecialOffersData> Offers
		{
			get { return mOffers; }
		}

		public IReadOnlyBindType<System.TimeSpan> ServerTimeDelta
		{
			get { return mServerTimeDelta; }
		}

		public IReadOnlyBindType<ServerInfo> MetaServerInfo
		{
			get { return mMetaServerInfo; }
		}

		public IReadOnlyBindType<ServerInfo> BattleServerInfo
		{
			get { return mBattleServerInfo; }
		}

		public BindType<bool> PushNotificationRequestWasShown
		{
			get { return mPushRequestWasShown; }
		}

		public BindType<string> PushNotificationPlayerId
		{
			get { return mPushPlayerId; }
		}

		public bool HasCommonData { get; private set; }

		public void SetProducts(Shared.Meta.ItemMall.StructuredProducts products)
		{
			// Set with true so listeners hear of a products object even when it is the one already
			// held.
			mProductsData.Set(products, true);
		}

		/// <summary>Remembers (in PlayerPrefs) that the first Facebook connect request was shown.</summary>
		public void HandleFirstFBRequestShow()
		{
			PlayerPrefs.SetInt(FIRST_FB_REQUEST_SHOWN, 1);
		}

		/// <summary>Tells the listeners even when it is the info they have, changed in place (an unbind).</summary>
		public void SetPlayerInfo(PlayerInfo playerInfo)
		{
			mPlayerInfo.Set(playerInfo, true);
		}

		/// <summary>
		/// Takes the meta connection's PlayerContext pushes from now on.
		/// </summary>
		public void Listen(IMetaNetwork network)
		{
			// Reset so that the connect state waits for common data on this connection, not for
			// data left over from an earlier one.
			HasCommonData = false;
			var artefacts = Client.CoreLoop.ArtefactsData.Create(mArtefactsData);
			var inventory = new InventoryData();
			// Descriptions are loaded only while a resource system exists; without one, the
			// artefacts and inventory data are made without descriptions.
			if (ResourceSystem.Instance != null)
			{
				artefacts.SetDescriptionsData(ResourceSystem.Instance.LoadArtefactsData(), ResourceSystem.Instance.LoadInventoryData());
				inventory.SetDescriptionsData(ResourceSystem.Instance.LoadInventoryData());
			}
			mInventoryData.Set(inventory);
			// Cleared because the PVE handlers merge into whatever is held; without this step, the
			// new connection's first pushes would merge into the previous connection's records.
			mPveMissions.Set(null);
			mPveActs.Set(null);
			// The handler fields are overwritten for each connection, while every handler is
			// registered on the connection it was made with.
			mHandler = new PlayerContextHandler(network, this);
			network.CommandHandler.RegisterGlobalHandler(MetaCommand.PlayerContext, mHandler);
			mRewardQueuesHandler = new RewardQueuesHandler(network, this);
			network.CommandHandler.RegisterGlobalHandler(MetaCommand.RewardQueue, mRewardQueuesHandler);
			mOffersHandler = new OffersHandler(network, this);
			network.CommandHandler.RegisterGlobalHandler(MetaCommand.Offer, mOffersHandler);
		}

		private void OnStartupData(IDataStruct response)
		{
			var startup = response as Shared.Protocol.PlayerContext.StartupData;
			if (startup != null)
				mStartupEvent.Set(startup);
		}

		private void OnUpdateTutorialMissions(IDataStruct response)
		{
			var missions = response as Shared.Protocol.PlayerContext.TutorialMissions;
			if (missions != null)
				mTutorialMissions.Set(missions);
		}

		private void OnUpdateRewardQueues(IDataStruct response)
		{
			var queues = response as Shared.Protocol.PlayerContext.RewardQueues;
			if (queues == null)
				return;
			// The held queues are filled in place and then set again with true, because setting
			// the same object would otherwise not be seen as a change; OnTriggeredOffersInfo
			// follows the same pattern for offers.
			mRewardsQueues.Get().Init(queues);
			mRewardsQueues.Set(mRewardsQueues.Get(), true);
		}

		private void OnTriggeredOffersInfo(IDataStruct response)
		{
			var info = response as Shared.Protocol.Offers.TriggeredOffersInfo;
			if (info == null)
				return;
			mOffers.Get().Update(info.Offers);
			mOffers.Set(mOffers.Get(), true);
		}

		private void OnUpdateCommonData(IDataStruct response)
		{
			var common = response as Shared.Protocol.PlayerContext.Common;
			if (common == null)
				return;
			// The flag is set before the binding changes, so a listener on CommonData already
			// finds HasCommonData true.
			HasCommonData = true;
			// The raw push is kept alongside its converted form, because the battle counts and
			// SessionOrderId are read only from the raw one.
			mCommon = common;
			mCommonData.Set(Client.CoreLoop.CommonData.From(common));
		}

		private void OnUpdateHeroes(IDataStruct response)
		{
			var heroes = response as Shared.Protocol.PlayerContext.Heroes;
			if (heroes != null)
				mHeroes.Set(heroes);
		}

		private void OnUpdateArtefacts(IDataStruct response)
		{
			var artefacts = response as Shared.Protocol.PlayerContext.Artefacts;
			// A push is dropped while the artefacts binding holds nothing; otherwise the held data
			// updates itself and the binding is not set again.
			if (artefacts != null && mArtefactsData.Get() != null)
				mArtefactsData.Get().Update(artefacts.Items);
		}

		private void OnUpdateArtefactMarket(IDataStruct response)
		{
			var market = response as Shared.Protocol.PlayerContext.ArtefactMarketSlots;
			if (market != null)
				mBlackMarketData.Set(market, true);
		}

		/// <summary>The missions' records merge into those the player has (a push names those changed).</summary>
		private void OnUpdatePveMissions(IDataStruct response)
		{
			var missions = response as Shared.Protocol.PlayerContext.PveMissions;
			if (missions == null)
				return;
			// The first push after Listen builds a new PveMissions; for example, a first push
			// naming missions A and B, then a push naming only B, leaves A as it was and updates
			// B.
			var held = mPveMissions.Get() ?? new global::PveMissions();
			held.Init(missions);
			mPveMissions.Set(held, true);
		}

		private void OnUpdatePveActs(IDataStruct response)
		{
			var acts = response as Shared.Protocol.PlayerContext.PveActs;
			if (acts == null)
				return;
			var held = mPveActs.Get() ?? new global::PveActs();
			held.Init(acts);
			mPveActs.Set(held, true);
		}

		private void OnUpdateInventory(IDataStruct response)
		{
			var inventory = response as Shared.Protocol.PlayerContext.Inventory;
			// After Listen the inventory is never null, because Listen sets a new InventoryData;
			// the check only matters for a push arriving before any Listen.
			if (inventory != null && mInventoryData.Get() != null)
			{
				mInventoryData.Get().Update(inventory.Items);
				mInventoryData.Set(mInventoryData.Get(), true);
			}
		}

		#region IPlayerInfoProvider

		public string PlayerName { get { return mCommonData.Get().PlayerName; } }
		public string FacebookId { get { return mPlayerInfo.Get().FacebookID; } }
		/// <summary>
		/// Sync battles count wins, defeats and leaves: 5 wins, 3 defeats and 1 leave give 9; async
		/// battles count no leaves.
		/// </summary>
		public int SyncPvPBattles { get { return mCommon.SyncPvpWins + mCommon.SyncPvpDefeats + mCommon.SyncPvpLeaves; } }
		public int AsyncPvPBattles { get { return mCommon.AsyncPvpWins + mCommon.AsyncPvpDefeats; } }
		/// <summary>
		/// The common data's level is cast down to short, as the statistics interface requires.
		/// </summary>
		public short PlayerLevel { get { return (short)mCommonData.Get().PlayerLevel; } }
		/// <summary>
		/// Built anew from the raw PlayerID on each call, so it follows any later SetPlayerInfo.
		/// </summary>
		public IDLong<IClient> PlayerIDLong { get { return IDLong<IClient>.DeserializeFrom(PlayerID); } }
		public int SessionOrderId { get { return mCommon.SessionOrderId; } }
		public AccountType AccountType { get { return mCommonData.Get().AccountType; } }

		#endregion

		private class PlayerContextHandler : AbstractHandler
		{
			public PlayerContextHandler(IMetaNetwork network, PlayerDataLegacy owner) : base(network)
			{
				// Each sub-command byte is routed to exactly one method here; a PlayerContext push
				// with any other sub-command never reaches this class.
				RegisterHandler((byte)PlayerContextSubCommand.UpdateCommonData, owner.OnUpdateCommonData);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateHeroes, owner.OnUpdateHeroes);
				RegisterHandler((byte)PlayerContextSubCommand.StartupData, owner.OnStartupData);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateTutorialMissions, owner.OnUpdateTutorialMissions);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateArtefacts, owner.OnUpdateArtefacts);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateArtefactMarket, owner.OnUpdateArtefactMarket);
				RegisterHandler((byte)PlayerContextSubCommand.UpdatePveMissions, owner.OnUpdatePveMissions);
				RegisterHandler((byte)PlayerContextSubCommand.UpdatePveActs, owner.OnUpdatePveActs);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateInventory, owner.OnUpdateInventory);
			}
		}

		private class RewardQueuesHandler : AbstractHandler
		{
			public RewardQueuesHandler(IMetaNetwork network, PlayerDataLegacy owner) : base(network)
			{
				// Only the CurrentItem sub-command of the RewardQueue command is taken; it carries
				// the whole set of queues that OnUpdateRewardQueues fills in.
				RegisterHandler((byte)RewardQueueSubCommand.CurrentItem, owner.OnUpdateRewardQueues);
			}
		}

		private class OffersHandler : AbstractHandler
		{
			public OffersHandler(IMetaNetwork network, PlayerDataLegacy owner) : base(network)
			{
				// Unlike the other two handlers, this one is keyed by a value of the Protocol.dToC
				// enum, cast to a byte, rather than by a sub-command enum.
				RegisterHandler((byte)Protocol.dToC.TRIGGERED_OFFERS_INFO, owner.OnTriggeredOffersInfo);
			}
		}
	}
}
