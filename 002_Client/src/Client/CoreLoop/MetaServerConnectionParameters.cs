namespace Client.CoreLoop
{
    /// <summary>
    /// Meta server connection state parameters.
    /// </summary>
    public struct MetaServerConnectionParameters
    {
        /// <summary>
        /// State to enter once the meta server is connected.
        /// </summary>
        public CoreLoopState NextState;
    }
}
