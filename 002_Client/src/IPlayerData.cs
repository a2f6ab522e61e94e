/*
 * The player's data the client keeps, each part a value that tells its listeners when the server
 * changes it: the account (PlayerInfo), the common data (name, level, balance) and the state of the
 * artefact research, the artefacts owned, the black market's slots, the shop's products, the
 * offset of the server's clock, the PVE missions and acts played, the inventory and the number of
 * heroes owned. The first Facebook connect request shown is remembered.
 */
using Shared.Protocol.PlayerContext;

public interface IPlayerData
{
	long PlayerID { get; }
	IReadOnlyBindType<Client.Auth.PlayerInfo> PlayerInfo { get; }
	IReadOnlyBindType<Client.CoreLoop.CommonData> CommonData { get; }
	IReadOnlyBindType<IArtefactResearch> ArtefactResearch { get; }
	IReadOnlyBindType<Client.CoreLoop.IArtefactsData> ArtefactsData { get; }
	IReadOnlyBindType<IArtefactMarketSlots> BlackMarketData { get; }
	IReadOnlyBindType<Shared.Meta.ItemMall.StructuredProducts> ProductsData { get; }
	IReadOnlyBindType<System.TimeSpan> ServerTimeDelta { get; }
	IReadOnlyBindType<global::PveMissions> PveMissions { get; }
	IReadOnlyBindType<global::PveActs> PveActs { get; }
	IReadOnlyBindType<Client.CoreLoop.IInventoryData> InventoryData { get; }
	IReadOnlyBindType<int> OwnedHeroCount { get; }

	void HandleFirstFBRequestShow();
}
