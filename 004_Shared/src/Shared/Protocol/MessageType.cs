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

        MessageMaxID = 1000,
    }
}
