namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    /// <summary>
    /// Describes the result of a sidecar save.
    /// </summary>
    public enum SidecarSaveStatus
    {
        /// <summary>
        /// Cancelled is distinct from Failed, for a save the user declined.
        /// </summary>
        Success = 0,

        Cancelled = 1,

        Failed = 2
    }
}
