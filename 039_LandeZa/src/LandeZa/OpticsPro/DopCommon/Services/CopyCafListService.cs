/*
 * Keeps a per-user copy of the bundled CAF list database in the default CAF root directory, and
 * refreshes it when the copy beside the executable carries a higher version. On init the copy runs
 * synchronously, and any copy failure is logged and rethrown. An integrity check of the database
 * that the profiles configuration points at then runs on a background task. When that check fails,
 * the bundled file is copied beside the configured one with a ".tmp" suffix and handed to the
 * profiles manager to update from; errors there are only logged.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.DopCommon.Services
{
    [ServiceInitOrder(9)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CopyCafListService : PelveNex.Extensibility.IService, PelveNex.Extensibility.ISharedModule, PelveNex.Extensibility.IModuleBase, PelveNex.Extensibility.IExtension
    {
        private readonly IApplicationPaths applicationPaths;
        /// <summary>
        /// Lazy, so the profiles manager is first resolved inside the background integrity check
        /// rather than at construction.
        /// </summary>
        private readonly Lazy<IProfilesManager> profilesManager;
        private readonly ICafListHelper cafListHelper;

        [ImportingConstructor]
        public CopyCafListService(IApplicationPaths applicationPaths, Lazy<IProfilesManager> profilesManager, ICafListHelper cafListHelper)
        {
            if (profilesManager == null)
                throw new ArgumentNullException("profilesManager");

            if (cafListHelper == null)
                throw new ArgumentNullException("cafListHelper");

            this.applicationPaths = applicationPaths;
            this.profilesManager = profilesManager;
            this.cafListHelper = cafListHelper;
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        public void InitService()
        {
            CopyCafListDatabase();
            // Runs off the init thread, so startup does not wait for the integrity check to
            // finish.
            Task.Factory.StartNew(CheckCafListIntegrity);
        }

        private void CopyCafListDatabase()
        {
            var sourceCaflistPath = Path.Combine(this.applicationPaths.ExecutablePath, "CAFList110.db");
            var targetCaflistPath = Path.Combine(ProfilesConfigDefault.DefaultCafRootDirectory, "CAFList110.db");

            if (ShouldCopyCaflist(sourceCaflistPath, targetCaflistPath))
            {
                Log.Helper.DopCommon().Trace("Copying Caflist to appdata folder");

                try
                {
                    // The CAF root directory may not exist on first run; CreateDirectory does
                    // nothing when it already does.
                    Directory.CreateDirectory(ProfilesConfigDefault.DefaultCafRootDirectory);
                    File.Copy(sourceCaflistPath, targetCaflistPath, true);
                }
                catch (Exception ex)
                {
                    Log.Helper.DopCommon().Error("Error while copying Caflist.db to appdata folder : {0}", ex.Message);
                    // Rethrowing lets the failure propagate out of InitService instead of letting
                    // startup continue without the database.
                    throw;
                }
            }
        }

        /// <summary>
        /// A copy is needed when the target is missing or its version cannot be read, or when the
        /// source version is higher. For example, source 1.2 against target 1.1 copies, while 1.1
        /// against 1.1 keeps the existing file.
        /// </summary>
        private bool ShouldCopyCaflist(string sourceCaflistPath, string targetCaflistPath)
        {
            if (!File.Exists(targetCaflistPath)) return true;

            Version targetCaflistPathVersion;
            if (!ProfilesManager.TryGetCaflistVersion(targetCaflistPath, out targetCaflistPathVersion)) return true;

            Version sourceCaflistPathVersion;
            ProfilesManager.TryGetCaflistVersion(sourceCaflistPath, out sourceCaflistPathVersion);

            return sourceCaflistPathVersion > targetCaflistPathVersion;
        }

        private void CheckCafListIntegrity()
        {
            var profileManager = this.profilesManager.Value;

            var caflistPath = profileManager.ProfilesConfig.CafDbFilePath;
            if (!this.cafListHelper.CheckIntegrity(caflistPath))
            {
                var executableCaflistPath = Path.Combine(this.applicationPaths.ExecutablePath, "CAFList110.db");
                // The bundled database goes to a sibling ".tmp" file, overwriting any earlier one,
                // rather than over the configured file itself. For example, a configured path
                // ending in CAFList110.db gets CAFList110.db.tmp.
                var caflistCopyPath = caflistPath + ".tmp";
                try
                {
                    File.Copy(executableCaflistPath, caflistCopyPath, true);
                    profileManager.UpdateProfilesList(caflistCopyPath);
                }
                catch (Exception e)
                {
                    Log.Helper.Profiles().Error(e, "Could not update corrupted caflist");
                }
            }
        }
    }
}
