using System.Management;

namespace PelveNex.SystemInfos.ROOT.CIMV2
{
    /// <summary>
    /// Strongly typed wrapper over the WMI class root\CIMV2:Win32_OperatingSystem, in the form the
    /// management class generator gives (named OperatingSystem0 to keep clear of
    /// System.OperatingSystem), with only the properties the collectors read.
    /// </summary>
    public class OperatingSystem0
    {
        private readonly ManagementBaseObject curObj;

        /// <summary>
        /// As the generated default constructor does, this builds an object bound to no instance;
        /// reading a property then fails and the collector falls back to its own WMI query.
        /// </summary>
        public OperatingSystem0()
            : this(new ManagementObject())
        {
        }

        public OperatingSystem0(ManagementBaseObject theObject)
        {
            curObj = theObject;
        }

        public uint OSLanguage
        {
            get { return curObj["OSLanguage"] == null ? 0 : (uint)curObj["OSLanguage"]; }
        }

        /// <summary>
        /// Total virtual memory in kilobytes.
        /// </summary>
        public ulong TotalVirtualMemorySize
        {
            get { return curObj["TotalVirtualMemorySize"] == null ? 0 : (ulong)curObj["TotalVirtualMemorySize"]; }
        }
    }
}
