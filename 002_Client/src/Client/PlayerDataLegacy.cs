/*
 * The player's data (IPlayerData) of the first generation, which PlayerDataV2 wraps, filled from
 * the game's servers: the account from the auth server (SetPlayerInfo), then what the meta server pushes on its PlayerContext command once
 * Listen has joined it to a meta connection (UpdateCommonData). HasCommonData turns true with the
 * first common data, which the meta server sends when it acknowledges the session. The artefacts
 * (with the artefacts' and items' descriptions the resource system holds) and the black market
 * come from their pushes too; the shop's products from the answer to GetAllProducts (SetProducts).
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
			}
		}
	}
}
