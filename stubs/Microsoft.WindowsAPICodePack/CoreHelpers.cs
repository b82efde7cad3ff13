// Stand-in for MS.WindowsAPICodePack.Internal.CoreHelpers (Windows API Code Pack).
using System;

namespace MS.WindowsAPICodePack.Internal
{
    public static class CoreHelpers
    {
        /// <summary>Windows Vista (NT 6.0) or later.</summary>
        public static bool RunningOnVista
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>Windows 7 (NT 6.1) or later.</summary>
        public static bool RunningOnWin7
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 1); }
        }
    }
}
