using System;
using Microsoft.Win32;

namespace SQLite_Installer
{
    /// <summary>
    /// Name, edition, version and bitness of the running operating system. On Windows they come
    /// from the CurrentVersion registry key (which, unlike Environment.OSVersion, is not capped
    /// by the application manifest); elsewhere from Environment.OSVersion.
    /// </summary>
    public static class OSInfo
    {
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        public enum SoftwareArchitecture
        {
            Unknown,
            Bit32,
            Bit64
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// e.g. "Windows 10 Pro" on Windows, "Unix" elsewhere.
        /// </summary>
        public static string Name
        {
            get
            {
                return (IsWindows ? ReadCurrentVersion("ProductName") : null)
                       ?? Environment.OSVersion.Platform.ToString();
            }
        }

        /// <summary>
        /// e.g. "Professional"; empty where the system names none.
        /// </summary>
        public static string Edition
        {
            get { return (IsWindows ? ReadCurrentVersion("EditionID") : null) ?? string.Empty; }
        }

        /// <summary>
        /// major.minor.build, e.g. "10.0.19045".
        /// </summary>
        public static string Version
        {
            get
            {
                var version = Environment.OSVersion.Version;
                if (IsWindows)
                {
                    var major = ReadCurrentVersionValue("CurrentMajorVersionNumber");
                    var minor = ReadCurrentVersionValue("CurrentMinorVersionNumber");
                    var build = ReadCurrentVersion("CurrentBuildNumber");
                    if (major != null && minor != null && build != null)
                        return string.Format("{0}.{1}.{2}", major, minor, build);
                }
                return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
        }

        public static SoftwareArchitecture OSBits
        {
            get { return Environment.Is64BitOperatingSystem ? SoftwareArchitecture.Bit64 : SoftwareArchitecture.Bit32; }
        }

        private static string ReadCurrentVersion(string name)
        {
            var value = ReadCurrentVersionValue(name) as string;
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private static object ReadCurrentVersionValue(string name)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(CurrentVersionKey))
                    return key == null ? null : key.GetValue(name);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
