/*
 * Shared UI option enums: effect playback state, scroll direction, scrollbar visibility, reward
 * filtering, progress bar animation timing, title format and fill style. Each enum's first member
 * is its default value.
 */
namespace UISystem
{
    public enum EffectViewStates
    {
        Stop,
        Play,
        PlayOnce
    }

    public enum ScrollDirection
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop,
    }

    public enum ScrollBarBehaviour
    {
        AutoHide,
        Permanent
    }
    
    public enum RewardsFilter
    {
        All,
        Base,
        NotBase
    }

    public enum ProgressBarAnimationType
    {
        ConstantSpeed,
        ConstantTime,
    }

    public enum ProgressBarTitleType
    {
        None,
        Percent,
        Value
    }

    public enum ProgressBarType
    {
        Sliced,
        Filled,
    }
}
