namespace PelveNex.SystemInfos
{
    /// <summary>
    /// Operating system figures filled by OSInfoCollector. Sizes are in bytes, except the swap
    /// sizes (megabytes, as page-file settings give them) and virtualMemorySize (kilobytes, as WMI
    /// gives it).
    /// </summary>
    public class OSInfo
    {
        public string name;
        public string edition;
        public string version;
        public string architecture;
        public string language;
        public ulong virtualMemorySize;
        public uint minSwapSize;
        public uint maxSwapSize;
        public ulong commitLimit;
        public ulong totalVisibleMemorySize;
    }
}
