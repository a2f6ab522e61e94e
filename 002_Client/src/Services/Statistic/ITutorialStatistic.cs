/*
 * Tutorial funnel reporting with begin and end events per stage and step checkpoint, plus a
 * nickname rename pair recording new name, old name and status.
 */
using Shared.CommonData;

namespace Services.Statistic
{
    public interface ITutorialStatistic : IFunnelStatistic
    {
        void BeginTutorialCp(int stageId, int stepId);
        void EndTutorialCp(int stageId, int stepId);

        void BeginNickRename();
        void EndNickRename(string newName, string oldName, bool status);
    }
}
