using System.Management;

namespace PelveNex.SystemInfos.ROOT.CIMV2
{
    /// <summary>
    /// Strongly typed wrapper over the WMI class root\CIMV2:Win32_DesktopMonitor, in the form the
    /// management class generator gives, with only the properties the collectors read.
    /// </summary>
    public class DesktopMonitor
    {
        private readonly ManagementBaseObject curObj;

        public DesktopMonitor(ManagementBaseObject theObject)
        {
            curObj = theObject;
        }

        public string DeviceID
        {
            get { return (string)curObj["DeviceID"]; }
        }

        public uint ScreenWidth
        {
            get { return curObj["ScreenWidth"] == null ? 0 : (uint)curObj["ScreenWidth"]; }
        }

        public uint ScreenHeight
        {
            get { return curObj["ScreenHeight"] == null ? 0 : (uint)curObj["ScreenHeight"]; }
        }

        public uint PixelsPerXLogicalInch
        {
            get { return curObj["PixelsPerXLogicalInch"] == null ? 0 : (uint)curObj["PixelsPerXLogicalInch"]; }
        }
    }
}
