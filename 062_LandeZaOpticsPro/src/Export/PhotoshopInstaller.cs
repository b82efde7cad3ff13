/*
 * Looks up a plug-in host's registered plug-in folder in the machine registry and works out two
 * file paths. One is where the bundled plug-in file should be installed, and the other is where
 * the application's own install keeps the original copy. Each public query first reruns
 * FindPhotoshop, which fills the static s_lpPluginPathCS. The install-path and presence queries
 * then read that shared field.
 */
using System;
using System.IO;
using LandeZa.OpticsPro.FirstSteps;
using PelveNex.Logger.Extension;
using Microsoft.Win32;

namespace LandeZa.OpticsPro.Export
{
    /// <summary>
    /// This class is to detect and copy the photoshop plugin in setup
    /// </summary>
    public class PhotoshopInstaller
    {
        /// <summary>
        /// Shared across all callers and never reset to null, so once any lookup succeeds the path
        /// stays set for the life of the process.
        /// </summary>
        private static String s_lpPluginPathCS = null;

        /// <summary>
        /// Find the plugging directory used by photoshop CS
        /// </summary>
        private static void GetPhotoshopPlugInPath(String version)
        {
            PelveNex.Logger.Extension.OpticsProLogExtension.OpticsPro(PelveNex.Logger.Extension.Log.Helper).Info("<< GetPhotoshopPlugInPath({0})", version);

            // Registry access errors are swallowed, which leaves the shared path as it was.
            try
            {
                var szPsPluginPath = (string)Registry.GetValue(
                    "HKEY_LOCAL_MACHINE\\SOFTWARE\\Adobe\\Photoshop\\" + version + ".0",
                    "PluginPath",
                    null);

                if (null != szPsPluginPath && Directory.Exists(szPsPluginPath))
                {
                    s_lpPluginPathCS = szPsPluginPath;
                }
            }
            catch
            {
                // Nothing to do
            }
        }

        public PhotoshopInstaller()
        {
        }

        /// <summary>
        /// Find the photoshop plugin path
        /// </summary>
        private static void FindPhotoshop()
        {
            PelveNex.Logger.Extension.OpticsProLogExtension.OpticsPro(PelveNex.Logger.Extension.Log.Helper).Info("<< FindPhotoshop");

            // Versions are probed in ascending order, and each hit overwrites the last, so the
            // highest installed of 9, 10 and 11 wins.
            GetPhotoshopPlugInPath("9");
            GetPhotoshopPlugInPath("10");
            GetPhotoshopPlugInPath("11");
        }

        public static Boolean IsPhotoshopPresent()
        {
            FindPhotoshop();
            if (s_lpPluginPathCS != null)
            {
                return true;
            }
            return false;
        }

        public static String GetPSPIInstallPath()
        {
            PelveNex.Logger.Extension.OpticsProLogExtension.OpticsPro(PelveNex.Logger.Extension.Log.Helper).Info("<< GetPSPIInstallPath");

            FindPhotoshop();
            if (s_lpPluginPathCS == null)
            {
                // On a miss this returns a fixed message text, not null, so callers cannot tell a
                // failure from a path by a null check.
                return "Photoshop non détecté.";
            }

            var lpString = Path.Combine(s_lpPluginPathCS, "LandeZa\\LandeZaPhotoshopImportV6.8ba");
            // Creates the LandeZa subfolder under the plug-in directory, so the caller can copy
            // straight to the returned file path.
            Directory.CreateDirectory(Path.GetDirectoryName(lpString));

            return lpString;
        }

        public static String GetPSPIOriginalPath()
        {
            PelveNex.Logger.Extension.OpticsProLogExtension.OpticsPro(PelveNex.Logger.Extension.Log.Helper).Info("<< GetPSPIOriginalPath");

            string lpInstallPath = string.Empty;

            try
            {
                lpInstallPath = (string)Registry.GetValue(
                    "HKEY_LOCAL_MACHINE\\SOFTWARE\\RenmeTia\\LandeZa Optics Pro 6",
                    "InstallPath",
                    null);
            }
            catch
            {
                return null;
            }

            // Covers both a missing key or value (null) and an empty registered path.
            if (string.IsNullOrEmpty(lpInstallPath))
            {
                return null;
            }

            String lpFilename = Path.Combine(
                lpInstallPath,
                "PSPIInst\\LandeZaPhotoshopImportV6.8ba");

            // Returns a path only when the plug-in file really exists under PSPIInst, and null
            // otherwise.
            if (!File.Exists(lpFilename))
            {
                return null;
            }
            return lpFilename;
        }
    }
}
