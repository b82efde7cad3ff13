using System;
using PelveNex.Interop;
using PelveNex.Logger.Extension;

namespace PelveNex.SystemInfos
{
    public sealed class MemoryInfoCollector
    {
        /// <summary>
        /// ullTotalPhys from GlobalMemoryStatusEx is the installed physical memory in bytes. A
        /// failed call is logged and leaves the size at 0.
        /// </summary>
        public static MemoryInfo GetMemoryInfo()
        {
            var memoryInfo = new MemoryInfo();
            try
            {
                var memStatus = new Kernel32.MEMORYSTATUSEX();
                if (Kernel32.GlobalMemoryStatusEx(memStatus))
                    memoryInfo.totalPhysicalSize = memStatus.ullTotalPhys;
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("MemoryInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("MemoryInfoCollector stack trace : {0}", ex.StackTrace);
            }

            return memoryInfo;
        }
    }
}
