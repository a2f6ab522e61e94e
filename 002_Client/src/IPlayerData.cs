/*
 * The player's data the client keeps, each part a value that tells its listeners when the server
 * changes it: the account (PlayerInfo), the common data (name, level, balance), the heroes owned,
 * the state of the artefact research, the artefacts owned, the black market's slots, the shop's
 * products, the PVE missions and acts played, the inventory, the reward queues, the special offers
 * made to the player and how far the server's clock is ahead of this device's; StartupEvent tells
 * each time the meta server has sent the player's startup data (the player's data is loaded). The
 * first Facebook connect request shown is remembered.
 */
using Shared.Protocol.PlayerContext;

public interface IPlayerData
{
	long PlayerID { get; }
	IReadOnlyBindType<Client.Auth.PlayerInfo> PlayerInfo { get; }
	IReadOnlyBindType<Client.CoreLoop.CommonData> CommonData { get; }
	IReadOnlyBindType<IArtefactResearch> ArtefactResearch { get; }
	IReadOnlyBindType<Heroes> Heroes { get; }
	IReadOnlyBindType<Client.CoreLoop.IArtefactsData> ArtefactsData { get; }
	IReadOnlyBindType<IArtefactMarketSlots> BlackMarketData { get; }
	IReadOnlyBindType<Shared.Meta.ItemMall.StructuredProducts> ProductsData { get; }
	IReadOnlyBindType<global::PveMissions> PveMissions { get; }
	IReadOnlyBindType<global::PveActs> PveActs { get; }
	IReadOnlyBindType<Client.CoreLoop.IInventoryData> InventoryData { get; }
	IReadOnlyBindType<StartupData> StartupEvent { get; }
	IReadOnlyBindType<RewardsQueues> RewardsQueues { get; }
	IReadOnlyBindType<Client.CoreLoop.ISpecialOffersData> Offers { get; }
	IReadOnlyBindType<System.TimeSpan> ServerTimeDelta { get; }

	void HandleFirstFBRequestShow();
}
