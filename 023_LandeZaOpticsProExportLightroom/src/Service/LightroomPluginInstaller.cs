/*
 * Installs or upgrades the Lightroom plug-in MSI package. Whether Lightroom is present comes from
 * the discovery service, which may block until discovery finishes, and whether the plug-in is
 * present comes from the installed MSI product's state. InstallIfNeeded installs only when
 * Lightroom exists and the plug-in does not, while UpgradeIfNeeded uninstalls the product and
 * installs the package when the package version is higher, optionally keeping the old language.
 * The importing constructor supplies the process runner exported as SynchronousProcessRunner, and
 * both methods run the installer through it.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Service
{
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;

    using LandeZa.OpticsPro.DopCommon.Msi;
    using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Msi;

    using PelveNex.Extensions;
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;
    using static PelveNex.Interop.Msi;

    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// Installer for the Lightroom plug-in.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class LightroomPluginInstaller : ILightroomPluginInstaller
    {
        private readonly ILightroomDiscoveryService lightroomDiscoveryService;

        private readonly IApplicationPaths applicationPaths;

        private readonly IProcessRunner processRunner;

        /// <summary>
        /// The package shipped with the application; it is what gets installed, and its Version is
        /// compared with the installed product's.
        /// </summary>
        private readonly IMsiPackage installerPackage;

        /// <summary>
        /// The product identified by a fixed product code; it is queried for state, version and
        /// language, and it is uninstalled during an upgrade.
        /// </summary>
        private readonly IMsiProduct installedProduct;

        /// <summary>
        /// Initializes a new instance of the <see cref="LightroomPluginInstaller"/> class.
        /// </summary>
        /// <param name="lightroomDiscoveryService">
        /// The Lightroom Discovery Service service.
        /// </param>
        /// <param name="applicationPaths">
        /// The application paths.
        /// </param>
        /// <param name="processRunner">
        /// The process runner.
        /// </param>
        [ImportingConstructor]
        public LightroomPluginInstaller(
            ILightroomDiscoveryService lightroomDiscoveryService,
            IApplicationPaths applicationPaths,
            [Import("SynchronousProcessRunner", typeof(IProcessRunner))] IProcessRunner processRunner)
            : this(
                lightroomDiscoveryService, 
                applicationPaths,
                processRunner,
                new MsiPackage(Path.Combine(applicationPaths.ExecutablePath, "Plug-ins\\Export", "lightroom-installer.msi")),
                new MsiProduct("{13E8E1D4-CA2E-4A5C-BBD4-EB4F7CA66014}"))
        {
        }

        /// <summary>
        /// Takes the package and product directly instead of the fixed file and product code that
        /// the importing constructor uses; NotNull contracts reject null arguments.
        /// </summary>
        internal LightroomPluginInstaller(
            [NotNull] ILightroomDiscoveryService lightroomDiscoveryService,
            [NotNull] IApplicationPaths applicationPaths,
            [NotNull] IProcessRunner processRunner,
            [NotNull] IMsiPackage msiPackage,
            [NotNull] IMsiProduct msiProduct)
        {
            this.lightroomDiscoveryService = lightroomDiscoveryService;
            this.applicationPaths = applicationPaths;
            this.processRunner = processRunner;
            this.installerPackage = msiPackage;
            this.installedProduct = msiProduct;
        }

        /// <summary>
        /// Gets a value indicating whether lightroom is installed.
        /// </summary>
        public bool IsLightroomInstalled
        {
            get
            {
                // Reads the discovery result, so this can block for up to the discovery timeout;
                // an empty list, including the one returned after a timeout, means Lightroom is
                // not installed.
                return !this.lightroomDiscoveryService.DiscoveredLightroomVersions.IsEmpty();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the plugin is installed.
        /// </summary>
        public bool IsLightroomPluginInstalled
        {
            get
            {
                // Only the default install state counts as installed; absent, advertised and every
                // other state are treated as not installed.
                return this.installedProduct.GetState() == INSTALLSTATE.INSTALLSTATE_DEFAULT;
            }
        }

        /// <summary>
        /// Install the LightroomPlugin if lightroom is installed.
        /// </summary>
        public void InstallIfNeeded()
        {
            // Check if not already installed
            Log.Helper.DopCommon().Debug("Check if Lightroom is installed: {0}", this.IsLightroomInstalled);
            // Each property read queries again, so the check below repeats the discovery read and
            // the MSI state query made for these log lines.
            Log.Helper.DopCommon().Debug("Check if Lightroom plugin is installed: {0}", this.IsLightroomPluginInstalled);
            if (this.IsLightroomInstalled && !this.IsLightroomPluginInstalled)
            {
                // Install the lightroom plugin msi package
                Log.Helper.DopCommon().Debug("Install Lightroom plugin");
                this.installerPackage.Install(this.processRunner, this.GetInstallArguments());
            }
        }

        /// <summary>
        /// Upgrade the LightroomPlugin to a new version if the plugin is installed and if there is a newer version of the plugin.
        /// </summary>
        /// <param name="useOldLanguage">
        /// The use old language.
        /// </param>
        public void UpgradeIfNeeded(bool useOldLanguage = false)
        {
            Log.Helper.DopCommon().Debug("Check if Lightroom plugin is installed: {0}", this.IsLightroomPluginInstalled);
            if (this.IsLightroomPluginInstalled)
            {
                Log.Helper.DopCommon().Debug("Check if Lightroom has a newer version: {0} < {1}", this.installedProduct.Version, this.installerPackage.Version);
                // Upgrades only when the package is strictly newer; an installed version that is
                // equal or higher leaves everything as it is.
                if (this.installedProduct.Version < this.installerPackage.Version)
                {
                    // Read before Uninstall runs so that the old version's language can be passed
                    // to the new install.
                    int installedLanguage = this.installedProduct.Language;

                    Log.Helper.DopCommon().Debug("Uninstall the old version of Lightroom plugin");
                    this.installedProduct.Uninstall(this.processRunner);

                    Log.Helper.DopCommon().Debug("Install the new version Lightroom plugin");
                    this.installerPackage.Install(this.processRunner, useOldLanguage ? this.GetInstallArguments(installedLanguage) : this.GetInstallArguments());
                }
            }
        }

        /// <summary>
        /// Returns the same state that IsLightroomPluginInstalled tests, through a member that can
        /// be overridden.
        /// </summary>
        protected internal virtual INSTALLSTATE GetLightroomProductState()
        {
            return this.installedProduct.GetState();
        }

        /// <summary>
        /// Default arguments: the quoted path of LandeZaOpticsPro.exe in the executable folder,
        /// followed by the language transform text from the resources.
        /// </summary>
        private string[] GetInstallArguments()
        {
            return new[]
                       {
                           string.Format("OPTICS_PRO_PATH=\"{0}\"", Path.Combine(this.applicationPaths.ExecutablePath, "LandeZaOpticsPro.exe")), 
                           Properties.Resources.LightroomPluginLanguageTransform
                       };
        }

        private string[] GetInstallArguments(int languageId)
        {
            string arguments = string.Format("OPTICS_PRO_PATH=\"{0}\"", Path.Combine(this.applicationPaths.ExecutablePath, "LandeZaOpticsPro.exe"));
            // 1033 is the Windows language identifier for en-US; for it only the path argument is
            // passed, with no transform.
            if (languageId == 1033)
            {
                return new[]
                           {
                               arguments
                           };
            }

            // CultureInfo turns the identifier into a culture name, for example 1036 into fr-FR,
            // which gives TRANSFORMS=":fr-FR.mst"; an identifier with no known culture makes this
            // constructor throw.
            var installedLanguage = new System.Globalization.CultureInfo(languageId);
            return new[]
                       {
                           arguments, 
                           string.Format("TRANSFORMS=\":{0}.mst\"", installedLanguage.Name)
                       };
        }
    }
}
