/*
 * Contract for a running client battle. It has separate logic and visual ticks driven by elapsed
 * time, the user's role, a finish flag, resource usage collection, teardown and optional ping
 * handling.
 */
using Shared;
using Shared.Battle;
using Shared.Protocol;

namespace Client.Battle
{
    public interface IBattle
    {
        Time Time
        {
            get;
        }

        BattleTopology.PlayerRole UserRole { get; }

        void Tick(DeltaTime dTime);

        void VisualTick(DeltaTime dTime);

        void Destroy();

        Shared.Battle.Common.ResourcesUsageCollector CollectResourceUsage();

        bool IsFinished { get; }

        void EnablePing(System.Action<IDashboard, int> pingProcessor);
    }
}
