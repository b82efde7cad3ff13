namespace Solvanex.CrashHandler.Report
{
    /// <summary>
    /// Level of minidump detail.
    /// </summary>
    public enum DumpLevelEnum : uint
    {
        /// <summary>
        /// Normal detail level.
        /// </summary>
        Normal = 4420u,
    }
}
