/*
 * Finds this product's entry under the 64-bit HKLM Uninstall key by matching DisplayName, and
 * rewrites its DisplayVersion. GetDopUninstallRegistryKey scans every subkey through
 * TryFindDopUninstallRegistryKey and FindDopUninstallRegistryKey, which reopens the match for
 * writing. A denied write open becomes RestrictedPermissionsException and propagates, while other
 * security errors only skip that subkey. The file also exposes the temp-folder marker path and the
 * UpdateStructure stored in that file.
 */
namespace Solvanex.ApplicationUpdate
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Security;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;
    using Solvanex.ApplicationUpdate.Interfaces;
    using Microsoft.Win32;
    using PostSharp.Patterns.Contracts;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DopUninstallRegistryHandler : IDopUninstallRegistryHandler
    {
        private readonly IDopProductDescription dopProductDescription;

        [ImportingConstructor]
        public DopUninstallRegistryHandler([NotNull] IDopProductDescription dopProductDescription)
        {
            this.dopProductDescription = dopProductDescription;
            // The per-user temp folder plus a fixed name; ApplicationUpdateService checks this
            // path when it closes.
            this.SyncInstallationUpdateFilePath = Path.Combine(Path.GetTempPath(), "NeedElevatedPrivilege");
        }

        public string SyncInstallationUpdateFilePath { get; }

        public RegistryKey GetDopUninstallRegistryKey()
        {
            using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (var baseKey = localKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                {
                    // SingleOrDefault forces the lazy Select while baseKey is still open. It
                    // yields null when no subkey matches and throws when more than one does. The
                    // returned key is writable and the caller must dispose it.
                    return baseKey?.GetSubKeyNames().Select(x => this.TryFindDopUninstallRegistryKey(baseKey, x)).SingleOrDefault(x => x != null);
                }
            }
        }

        private RegistryKey TryFindDopUninstallRegistryKey(RegistryKey baseKey, string keyname)
        {
            try
            {
                return this.FindDopUninstallRegistryKey(baseKey, keyname);
            }
            catch (RestrictedPermissionsException ex)
            {
                Log.Helper.ApplicationUpdate().Error(ex, "NeedElevationException");
                throw;
            }
            catch (SecurityException ex)
            {
                Log.Helper.ApplicationUpdate().Error(ex, "Security Exception");
            }

            return null;
        }

        private RegistryKey FindDopUninstallRegistryKey(RegistryKey baseKey, string keyName)
        {
            using (var progKey = baseKey.OpenSubKey(keyName))
            {
                if (progKey == null)
                {
                    return null;
                }

                var displayName = progKey.GetValue("DisplayName")?.ToString();
                // An exact, case-sensitive comparison with the product name and major version.
                if (displayName != this.dopProductDescription.ProductNameAndMajorVersion)
                {
                    return null;
                }

                Log.Helper.ApplicationUpdate().Debug("Access DopKey");

                try
                {
                    // The read-only progKey is disposed by the using block; the caller gets a
                    // separate writable handle.
                    return baseKey.OpenSubKey(keyName, true);
                }
                catch (SecurityException ex)
                {
                    throw new RestrictedPermissionsException("Need Elevation", ex);
                }
            }
        }

        ///<inheritdoc />
        public void UpdateDopUninstallRegistryKeyVersion(string version)
        {
            // Does nothing when no entry matches; a RestrictedPermissionsException from the lookup
            // propagates to the caller.
            using (var key = this.GetDopUninstallRegistryKey())
            {
                if (key != null)
                {
                    Log.Helper.ApplicationUpdate().Debug("Set Value Version");
                    key.SetValue("DisplayVersion", version);
                }
            }
        }
    }

    /// <summary>
    /// Contents of the marker file: the version to record and the path of the process to relaunch
    /// elevated.
    /// </summary>
    public class UpdateStructure
    {
        public UpdateStructure()
        {
            // Parameterless constructor required for XML serialization
        }

        public UpdateStructure(string version, string process)
        {
            this.Version = version;
            this.Process = process;
        }

        public String Version { get; set; }

        public string Process { get; set; }
    }
}
