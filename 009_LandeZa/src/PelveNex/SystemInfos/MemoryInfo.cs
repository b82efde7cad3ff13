namespace PelveNex.SystemInfos
{
    /// <summary>
    /// Memory figures filled by MemoryInfoCollector. Sizes are in bytes.
    /// </summary>
    public class MemoryInfo
    {
        public ulong totalPhysicalSize;
    }
}
