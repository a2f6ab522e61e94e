/*
 * Byte codes of the requests sent under MetaCommand.InGamePurchase (buying with the game's
 * currencies: an artefact's upgrade, a black-market reroll or a market slot's shards; the same
 * codes as those purchases have in PurchasesSubCommand) and MetaCommand.ArtefactMarket (asking for
 * the market as it stands).
 */
namespace MetaGame
{
	public static class InGameMessageCode
	{
		public const byte MsgIdPurchaseArtefactItemUpgradeRequest = (byte)PurchasesSubCommand.PurchaseArtefactUpgrade;
		public const byte MsgIdPurchaseArtefactMarketRerollRequest = (byte)PurchasesSubCommand.PurchaseArtefactMarketReroll;
		public const byte MsgIdPurchaseArtefactMarketSlotRequest = (byte)PurchasesSubCommand.PurchaseArtefactMarketSlot;

		public const byte MsgIdArtefactMarketRefreshRequest = 1;
	}
}
