/*
 * Applies an application update by writing the new version into the uninstall registry key. If the
 * write is refused for lack of permissions, it serializes the version and this program's path to a
 * file so an elevated run can finish the job. Any failure is logged and never propagates out of
 * OnAppUpdate.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.UI.Serialization;
using Solvanex.ApplicationUpdate.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.ApplicationUpdate.RegistryUpdate
{
    /// <summary>
    /// With a shared creation policy, the container hands out one instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegistryUpdateHandler : AppSetupEventHub
    {
        private readonly IDopUninstallRegistryHandler dopUninstallRegistryHandler;

        /// <summary>
        /// This is the constructor the container uses; the NotNull contract rejects a null handler.
        /// </summary>
        [ImportingConstructor]
        public RegistryUpdateHandler([NotNull] IDopUninstallRegistryHandler dopUninstallRegistryHandler)
        {
            this.dopUninstallRegistryHandler = dopUninstallRegistryHandler;
        }

        protected ILogger Logger
        {
            get { return Log.Helper.ApplicationUpdate(); }
        }

        private void CreateAdministratorPrivilegeElevatorFile(Version version)
        {
            //create administrator privilege elevator File
            try
            {
                var updatePath = SerializationHelper.Serialize(
                    new UpdateStructure(version.ToString(3), Environment.GetCommandLineArgs()[0]),
                    new[] {typeof(UpdateStructure)});
                // WriteAllText replaces any file left by an earlier attempt.
                File.WriteAllText(dopUninstallRegistryHandler.SyncInstallationUpdateFilePath, updatePath);
            }
            catch (Exception updateException)
            {
                Logger.Error(updateException);
            }
        }

        public override void OnAppUpdate(Version version)
        {
            try
            {
                Logger.Debug("REGISTRY UPDATE : Begin registry modification");
                dopUninstallRegistryHandler.UpdateDopUninstallRegistryKeyVersion(version.ToString(3));
            }
            catch (RestrictedPermissionsException restrictedPermissionsException)
            {
                Logger.Debug(restrictedPermissionsException,
                    "REGISTRY UPDATE : Need Elevator Right");
                CreateAdministratorPrivilegeElevatorFile(version);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "REGISTRY UPDATE : Exception");
            }
        }
    }
}
