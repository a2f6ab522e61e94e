/*
 * Shows rewards to the player in windows. Rewards come either as a RewardInfo array for one reward
 * part or as a whole RewardsResponse with a filter that defaults to RewardsFilter.All, and each
 * call takes a callback and a window layer. AddRewardsToWindowsQueue also takes a target core loop
 * state for showing later, and SetMainMenuScreenHolder supplies the main menu screen holder.
 */
using System;
using Client.CoreLoop;
using Client.UI;
using Shared.Protocol.Rewards;
using UISystem;


namespace UISystem
{
    public interface IRewardsPresenter
    {
        void ShowRewards(
            RewardInfo[]   rewards,
            RewardPart     rewardPart,
            bool           withPremiumSection,
            Action         callback,
            Constants.WindowsLayer layer);
        void ShowRewards(
            RewardsResponse                   rewards,
            bool                              withPremiumSection,
            Action                            callback,
            Constants.WindowsLayer            layer,
            RewardsFilter                     filter = RewardsFilter.All);
        void AddRewardsToWindowsQueue(
            RewardsResponse                   rewards,
            bool                              withPremiumSection,
            Action                            callback,
            Constants.WindowsLayer            layer,
            CoreLoopState                     targetState,
            RewardsFilter                     filter = RewardsFilter.All);

        void SetMainMenuScreenHolder(IScreenHolder screenHolder);
    }
}
