/*
 * State of a quest stored in one byte, with None as the zero default.
 */
namespace Shared.Protocol.Quests {
public enum QuestStatus : byte
{
    None,
    Active,
    Done,
    Failed
}
}
