/*
 * Tutorial control surface: Activate starts tutorials from a mission list and reports through a
 * bool callback, which DiscardActivationCallback can drop. TriggerEvent feeds CustomEventType
 * events, optionally forced, and stage rewards can be read and removed.
 */
using System;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;
using Shared.Protocol.Rewards;

namespace Tutorial
{
    public interface ITutorialManager
    {
        bool isRuneTutorialActive();
        bool IsSparkTutorialActive();
        bool IsFirstPhaseComplete();
        bool IsTutorialActive();
        void TriggerEvent(CustomEventType eventName, bool force = false);
        void Activate(TutorialMission[] tutorialMissions, Action<bool> onActive);
        void Deactivate();
        void DiscardActivationCallback();
        RewardsResponse GetTutorialRewardForStage(int stage);
        void RemoveTutorialRewardForStage(int stage);
    }
}
