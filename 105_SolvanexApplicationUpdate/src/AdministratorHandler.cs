namespace Solvanex.ApplicationUpdate
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using Microsoft.Win32;
    using PelveNex.Logger.Extension;
    using Solvanex.ApplicationUpdate.Interfaces;

    /// <summary>
    /// Elevation helper of the registry update: runs the registry update program again as
    /// administrator and, once elevated, opens the uninstall key to every user.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AdministratorHandler : IAdministratorHandler
    {
        /// <summary>
        /// Starts <paramref name="fileName"/> elevated on the same setup event and waits for it;
        /// a refused prompt is logged.
        /// </summary>
        public void RelaunchProcessAsAdministrator(string fileName, string version)
        {
            var startInfo = new ProcessStartInfo(fileName, "--squirrel-updated " + version)
            {
                Verb = "runas",
                UseShellExecute = true
            };

            try
            {
                using (var process = Process.Start(startInfo))
                {
                    process?.WaitForExit();
                }
            }
            catch (Win32Exception ex)
            {
                Log.Helper.ApplicationUpdate().Error(ex, "Elevation of {0} refused or failed", fileName);
            }
        }

        public bool HasAdministratorRole()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public void SetFullControlPermissions(RegistryKey key)
        {
            if (key == null)
            {
                return;
            }

            try
            {
                var security = key.GetAccessControl();
                security.AddAccessRule(new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                    RegistryRights.FullControl, InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                key.SetAccessControl(security);
            }
            catch (Exception ex) when (ex is NotImplementedException || ex is PlatformNotSupportedException)
            {
                // A registry without access rules (Mono's on Linux) has nothing to grant.
                Log.Helper.ApplicationUpdate().Warn(ex, "No access rules on {0}", key.Name);
            }
        }

        public bool IsUacPromptEnabled()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System"))
            {
                // ConsentPromptBehaviorAdmin 0 elevates without asking.
                return key != null && Convert.ToInt32(key.GetValue("EnableLUA", 0)) != 0 && Convert.ToInt32(key.GetValue("ConsentPromptBehaviorAdmin", 5)) != 0;
            }
        }
    }
}
