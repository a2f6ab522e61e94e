/*
 * The tutorial's progress, from the tutorial missions the meta server sends (Activate): the
 * tutorial is active while a mission is not completed, and its first phase (the combat tutorial,
 * the first mission) is complete once that mission is. No mission of this version is the rune or
 * the spark tutorial, and no stage reward comes with them. An event is logged while the tutorial
 * is active (or when forced).
 */
using System;
using Shared.Protocol.PlayerContext;
using Shared.Protocol.Rewards;

namespace Tutorial
{
    public sealed class TutorialManager : ITutorialManager
    {
        private TutorialMission[] mMissions = new TutorialMission[0];
        private Action<bool> mOnActive;
        private bool mActive;

        public bool isRuneTutorialActive()
        {
            return false;
        }

        public bool IsSparkTutorialActive()
        {
            return false;
        }

        public bool IsFirstPhaseComplete()
        {
            return mMissions.Length > 0 && mMissions[0].Completed;
        }

        public bool IsTutorialActive()
        {
            return mActive;
        }

        public void TriggerEvent(CustomEventType eventName, bool force = false)
        {
            if (mActive || force)
                Log.i("Tutorial: {0}", eventName);
        }

        public void Activate(TutorialMission[] tutorialMissions, Action<bool> onActive)
        {
            mMissions = tutorialMissions ?? new TutorialMission[0];
            Array.Sort(mMissions, (a, b) => a.MissionId.CompareTo(b.MissionId));
            mActive = Array.Exists(mMissions, mission => !mission.Completed);
            mOnActive = onActive;
            if (mOnActive != null)
                mOnActive(mActive);
            mOnActive = null;
        }

        public void Deactivate()
        {
            mActive = false;
        }

        public void DiscardActivationCallback()
        {
            mOnActive = null;
        }

        public RewardsResponse GetTutorialRewardForStage(int stage)
        {
            return null;
        }

        public void RemoveTutorialRewardForStage(int stage)
        {
        }
    }
}
