/*
 * Kinds of change to a quest slot, each sent as one byte.
 */
namespace Shared.Protocol.Quests {
    public enum SlotUpdateType : byte {
        Enabled,
        Disabled,
        QuestTaken,
        QuestFinished,
        QuestUpdated
    }
}
