/*
 * One achievement's description id, count, current stage and stage state, with queries for
 * per-stage completion and completion time.
 */
using Shared.CommonData;

namespace Client.CoreLoop
{
    public interface IAchievement
    {
        short DescriptionId { get; }
        int Count { get; }
        byte StageId { get; }
        AchievementStageState StageState { get; }

        int GetStageCompleteTime(int stageId);
        bool IsStageCompleted(int targetStageId);
        bool HaveAnyCompletedStage();
    }
}
