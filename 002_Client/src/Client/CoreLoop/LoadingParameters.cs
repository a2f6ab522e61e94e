namespace Client.CoreLoop
{
    /// <summary>
    /// Loading state parameters.
    /// </summary>
    public struct LoadingParameters
    {
        /// <summary>
        /// When true, the resource system is reloaded during loading.
        /// </summary>
        public bool ReloadResourceSystem;
    }
}
