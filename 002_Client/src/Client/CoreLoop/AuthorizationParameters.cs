namespace Client.CoreLoop
{
    /// <summary>
    /// Authorization state parameters.
    /// </summary>
    public struct AuthorizationParameters
    {
        /// <summary>
        /// State to enter after authorization; BlockUI marks whether the UI is blocked meanwhile.
        /// </summary>
        public CoreLoopState NextState;
        public bool BlockUI;
    }
}
