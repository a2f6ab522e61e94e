namespace Shared.Protocol {
    public enum MessageType {
        Error,

		PrepareForBattle,
		InformServerAboutClientPreparingProgress,
		InformClientAboutClientPreparingProgress,
		ReadyForBattle,
		EnterToBattle,
		ClientLogicData,
		ServerLogicData,
		MessageData,
		StartBattle,
		FinishBattle,
		FinishBattleReceived,
		// The client tells the server why it stopped reading: a message came in a state that does
		// not take it.
		ProtocolFail,

		// The names the battle client (Client.Battle.Untrusted.SyncBattleNest) uses.
		LoadingProgress = InformServerAboutClientPreparingProgress,
		TotalLoadingProgress = InformClientAboutClientPreparingProgress,
		ClientLogicTick = ClientLogicData,
		ServerLogicTick = ServerLogicData,
		BattleDataProcessed = FinishBattleReceived,

        MessageMaxID = 1000,
    }
}
