/*
 * A quest of a PVE mission as the after-battle screen lists it: the localization key of its
 * progress text, its counter (current of maximum), the stars it gives and its state.
 */
namespace Shared.Battle.Trusted.PVEBattleScriptEvents
{
	public enum PVEQuestState : byte
	{
		InProgress,
		Raised,
		Failed,
	}

	public class QuestInfo
	{
		public string ProgressInfo;
		public int CurrValue;
		public int MaxValue;
		public int Stars;
		public PVEQuestState State;
	}
}
