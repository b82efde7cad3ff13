/*
 * Gathers operating-system facts into one OSInfo record. Name, edition, version and bitness come
 * from SQLite_Installer.OSInfo, and language and virtual memory size from an OperatingSystem0
 * instance with WMI fallbacks. Page-file sizes come from Win32_PageFileSetting, the commit limit
 * from GlobalMemoryStatusEx, and visible memory from Win32_OperatingSystem. GetOSInfo calls each
 * helper in turn, and the helpers return 0 or "Unknown" when a WMI query raises
 * ManagementException. Any other exception that escapes a helper is logged by GetOSInfo, which
 * still returns the partly filled record.
 */
using System;
using System.Globalization;
using System.Management;
using PelveNex.Interop;
using PelveNex.Logger.Extension;
using PelveNex.SystemInfos.ROOT.CIMV2;

namespace PelveNex.SystemInfos
{
    public sealed class OSInfoCollector
    {
        /// <summary>
        /// Fields are assigned in a fixed order. If one step throws, that field and every later
        /// field keep their default values.
        /// </summary>
        public static OSInfo GetOSInfo()
        {
            var osinfo = new OSInfo();
            try
            {
                var os = new OperatingSystem0();
                if (os != null)
                {
                    osinfo.name = SQLite_Installer.OSInfo.Name;
                    osinfo.edition = SQLite_Installer.OSInfo.Edition;
                    osinfo.version = SQLite_Installer.OSInfo.Version;
                    // Only the Bit64 value maps to "64-bit"; any other OSBits value is reported as
                    // "32-bit".
                    osinfo.architecture = (SQLite_Installer.OSInfo.OSBits == SQLite_Installer.OSInfo.SoftwareArchitecture.Bit64)
                        ? "64-bit"
                        : "32-bit";
                    osinfo.language = GetOSLanguage(os);
                    osinfo.virtualMemorySize = GetOSVirtualMemorySize(os);
                    osinfo.minSwapSize = GetOSMinSwapSize();
                    osinfo.maxSwapSize = GetOSMaxSwapSize();
                    osinfo.commitLimit = GetCommitLimitSize();
                    osinfo.totalVisibleMemorySize = GetVisibleMemorySize();
                }
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("OSInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("OSInfoCollector stack trace : {0}", ex.StackTrace);
            }

            return osinfo;
        }

        /// <summary>
        /// The numeric OSLanguage code is tried first. If building a CultureInfo from it throws,
        /// the method falls back to the WMI Locale string and parses it as hexadecimal. For
        /// example, "0409" gives 0x409 = 1033, whose culture name is en-US.
        /// </summary>
        private static string GetOSLanguage(OperatingSystem0 os)
        {
            string strLocale = null;
            try
            {
                return new CultureInfo((int) os.OSLanguage).Name;
            }
            catch (Exception)
            {
                // If the query returns several Win32_OperatingSystem rows, the Locale of the last
                // row is kept.
                try
                {
                    var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem")
                        ;
                    foreach (var queryObj in searcher.Get())
                        strLocale = ((ManagementObject) queryObj)["Locale"] as string;
                }
                catch (ManagementException ex)
                {
                    Log.Helper.SystemInfos().Error("OSInfoCollector exception : {0}", ex.Message);
                    Log.Helper.SystemInfos().Error("OSInfoCollector stack trace : {0}", ex.StackTrace);
                    return "Unknown";
                }
            }

            try
            {
                // This is reached only after the first attempt failed. A null or non-hexadecimal
                // locale makes Parse throw, which is logged and reported as "Unknown".
                return new CultureInfo(int.Parse(strLocale, NumberStyles.HexNumber)).Name;
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("OSInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("OSInfoCollector stack trace : {0}", ex.StackTrace);
                return "Unknown";
            }
        }

        /// <summary>
        /// The method first reads TotalVirtualMemorySize from the wrapper object. If that throws,
        /// it queries Win32_OperatingSystem directly and keeps the value from the last row.
        /// </summary>
        private static ulong GetOSVirtualMemorySize(OperatingSystem0 os)
        {
            try
            {
                return os.TotalVirtualMemorySize;
            }
            catch (Exception)
            {
                try
                {
                    var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem")
                        ;
                    object vmSize = null;
                    foreach (var queryObj in searcher.Get())
                        vmSize = ((ManagementObject) queryObj)["TotalVirtualMemorySize"];
                    // The unboxing cast needs vmSize to hold a boxed ulong. An empty result leaves
                    // it null, and the cast then throws NullReferenceException. That is not a
                    // ManagementException, so it propagates to GetOSInfo.
                    return (ulong) vmSize;
                }
                catch (ManagementException ex)
                {
                    Log.Helper.SystemInfos().Error("OSInfoCollector exception : {0}", ex.Message);
                    Log.Helper.SystemInfos().Error("OSInfoCollector stack trace : {0}", ex.StackTrace);
                    return 0;
                }
            }
        }

        /// <summary>
        /// The minimum and maximum swap sizes share GetOSSwapSize and differ only in which
        /// Win32_PageFileSetting property is summed.
        /// </summary>
        private static uint GetOSMinSwapSize()
        {
            return GetOSSwapSize("InitialSize");
        }

        private static uint GetOSMaxSwapSize()
        {
            return GetOSSwapSize("MaximumSize");
        }

        private static uint GetOSSwapSize(string property)
        {
            try
            {
                var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_PageFileSetting");
                uint swapSize = 0;
                // The property is summed over all page-file settings: two files with InitialSize
                // 1024 and 2048 give 3072. With no page-file settings the result stays 0.
                foreach (ManagementObject queryObj in searcher.Get())
                    swapSize += (uint) queryObj[property];
                return swapSize;
            }
            catch (ManagementException ex)
            {
                Log.Helper.SystemInfos().Error("OSInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("OSInfoCollector stack trace : {0}", ex.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// ullTotalPageFile from GlobalMemoryStatusEx is the system commit limit in bytes. If the
        /// call returns false, the method falls through to return 0.
        /// </summary>
        private static ulong GetCommitLimitSize()
        {
            try
            {
                var memStatus = new Kernel32.MEMORYSTATUSEX();
                if (Kernel32.GlobalMemoryStatusEx(memStatus))
                    return memStatus.ullTotalPageFile;
            }
            catch (ManagementException ex)
            {
                Log.Helper.SystemInfos().Error("OSInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("OSInfoCollector stack trace : {0}", ex.StackTrace);
            }

            return 0;
        }

        private static ulong GetVisibleMemorySize()
        {
            try
            {
                ulong visibleMemorySize = 0;

                var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem")
                    ;
                foreach (var queryObj in searcher.Get())
                    visibleMemorySize = (ulong) ((ManagementObject) queryObj)["TotalVisibleMemorySize"] * 1024;
                return visibleMemorySize;
            }
            catch (ManagementException ex)
            {
                Log.Helper.SystemInfos().Error("OSInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("OSInfoCollector stack trace : {0}", ex.StackTrace);
                return 0;
            }
        }
    }
}
