/*
 * The player's data (IPlayerData) of the first generation, which PlayerDataV2 wraps, filled from
 * the game's servers: the account from the auth server (SetPlayerInfo), then what the meta server pushes on its PlayerContext command once
 * Listen has joined it to a meta connection (UpdateCommonData). HasCommonData turns true with the
 * first common data, which the meta server sends when it acknowledges the session. The artefacts
 * (with the artefacts' and items' descriptions the resource system holds) and the black market
 * come from their pushes too, as do the PVE missions and acts, the inventory and the heroes owned
 * (counted); the shop's products from the answer to GetAllProducts (SetProducts).
 * It is the player's info the services read (IPlayerInfoProvider), from the account and the last
 * common data.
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
	public class PlayerDataLegacy : IPlayerData, Services.Statistic.IPlayerInfoProvider
	{
		private readonly BindType<PlayerInfo> mPlayerInfo = new BindType<PlayerInfo>(new PlayerInfo());
		private readonly BindType<CommonData> mCommonData = new BindType<CommonData>(new CommonData());
		private readonly BindType<Shared.Protocol.PlayerContext.IArtefactResearch> mArtefactResearch = new BindType<Shared.Protocol.PlayerContext.IArtefactResearch>(null);
		private const string FIRST_FB_REQUEST_SHOWN = "FirstFBRequestShown";
		private readonly BindType<IArtefactsData> mArtefactsData = new BindType<IArtefactsData>(null);
		private readonly BindType<Shared.Protocol.PlayerContext.IArtefactMarketSlots> mBlackMarketData = new BindType<Shared.Protocol.PlayerContext.IArtefactMarketSlots>(null);
		private readonly BindType<Shared.Meta.ItemMall.StructuredProducts> mProductsData = new BindType<Shared.Meta.ItemMall.StructuredProducts>(null);
		private readonly BindType<System.TimeSpan> mServerTimeDelta = new BindType<System.TimeSpan>(System.TimeSpan.Zero);
		private readonly BindType<global::PveMissions> mPveMissions = new BindType<global::PveMissions>(null);
		private readonly BindType<global::PveActs> mPveActs = new BindType<global::PveActs>(null);
		private readonly BindType<IInventoryData> mInventoryData = new BindType<IInventoryData>(null);
		private readonly BindType<int> mOwnedHeroCount = new BindType<int>(0);
		private PlayerContextHandler mHandler;
		private Shared.Protocol.PlayerContext.Common mCommon = new Shared.Protocol.PlayerContext.Common();

		public long PlayerID
		{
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

		public IReadOnlyBindType<System.TimeSpan> ServerTimeDelta
		{
			get { return mServerTimeDelta; }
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

		public IReadOnlyBindType<int> OwnedHeroCount
		{
			get { return mOwnedHeroCount; }
		}

		public bool HasCommonData { get; private set; }

		public void SetProducts(Shared.Meta.ItemMall.StructuredProducts products)
		{
			mProductsData.Set(products, true);
		}

		/// <summary>Remembers (in PlayerPrefs) that the first Facebook connect request was shown.</summary>
		public void HandleFirstFBRequestShow()
		{
			PlayerPrefs.SetInt(FIRST_FB_REQUEST_SHOWN, 1);
		}

		public void SetPlayerInfo(PlayerInfo playerInfo)
		{
			mPlayerInfo.Set(playerInfo);
		}

		/// <summary>
		/// Takes the meta connection's PlayerContext pushes from now on.
		/// </summary>
		public void Listen(IMetaNetwork network)
		{
			HasCommonData = false;
			var artefacts = Client.CoreLoop.ArtefactsData.Create(mArtefactsData);
			if (ResourceSystem.Instance != null)
				artefacts.SetDescriptionsData(ResourceSystem.Instance.LoadArtefactsData(), ResourceSystem.Instance.LoadInventoryData());
			var inventory = new InventoryData();
			if (ResourceSystem.Instance != null)
				inventory.SetDescriptionsData(ResourceSystem.Instance.LoadInventoryData());
			mInventoryData.Set(inventory);
			mPveMissions.Set(null);
			mPveActs.Set(null);
			mHandler = new PlayerContextHandler(network, this);
			network.CommandHandler.RegisterGlobalHandler(MetaCommand.PlayerContext, mHandler);
		}

		private void OnUpdateCommonData(IDataStruct response)
		{
			var common = response as Shared.Protocol.PlayerContext.Common;
			if (common == null)
				return;
			HasCommonData = true;
			mCommon = common;
			mCommonData.Set(Client.CoreLoop.CommonData.From(common));
		}

		private void OnUpdateArtefacts(IDataStruct response)
		{
			var artefacts = response as Shared.Protocol.PlayerContext.Artefacts;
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
			if (inventory != null && mInventoryData.Get() != null)
			{
				mInventoryData.Get().Update(inventory.Items);
				mInventoryData.Set(mInventoryData.Get(), true);
			}
		}

		/// <summary>The server's hero list names the heroes owned.</summary>
		private void OnUpdateHeroes(IDataStruct response)
		{
			var heroes = response as Shared.Protocol.PlayerContext.Heroes;
			if (heroes != null)
				mOwnedHeroCount.Set(heroes.Items != null ? heroes.Items.Length : 0);
		}

		#region IPlayerInfoProvider

		public string PlayerName { get { return mCommonData.Get().PlayerName; } }
		public string FacebookId { get { return mPlayerInfo.Get().FacebookID; } }
		public int SyncPvPBattles { get { return mCommon.SyncPvpWins + mCommon.SyncPvpDefeats + mCommon.SyncPvpLeaves; } }
		public int AsyncPvPBattles { get { return mCommon.AsyncPvpWins + mCommon.AsyncPvpDefeats; } }
		public short PlayerLevel { get { return (short)mCommonData.Get().PlayerLevel; } }
		public IDLong<IClient> PlayerIDLong { get { return IDLong<IClient>.DeserializeFrom(PlayerID); } }
		public int SessionOrderId { get { return mCommon.SessionOrderId; } }
		public AccountType AccountType { get { return mCommonData.Get().AccountType; } }

		#endregion

		private class PlayerContextHandler : AbstractHandler
		{
			public PlayerContextHandler(IMetaNetwork network, PlayerDataLegacy owner) : base(network)
			{
				RegisterHandler((byte)PlayerContextSubCommand.UpdateCommonData, owner.OnUpdateCommonData);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateArtefacts, owner.OnUpdateArtefacts);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateArtefactMarket, owner.OnUpdateArtefactMarket);
				RegisterHandler((byte)PlayerContextSubCommand.UpdatePveMissions, owner.OnUpdatePveMissions);
				RegisterHandler((byte)PlayerContextSubCommand.UpdatePveActs, owner.OnUpdatePveActs);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateInventory, owner.OnUpdateInventory);
				RegisterHandler((byte)PlayerContextSubCommand.UpdateHeroes, owner.OnUpdateHeroes);
			}
		}
	}
}
