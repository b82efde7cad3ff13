/*
 * Copies the sample modules shipped in the "Modules" folder beside the executable into the
 * profile's CAF files directory, but only while the DeploySampleModules application setting is on
 * (its default is True). MEF builds a single shared instance through the public constructor, which
 * passes the DirectoryHelper singleton on to the internal one. The internal constructor accepts
 * any IDirectoryHelper, so the copy can be redirected to another implementation.
 */
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.DopCompatibility.Common.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Compatibility;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Profiles;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCompatibility.Common
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DeploySampleModulesHelper : IDeploySampleModulesHelper
    {
        private readonly IApplicationPaths applicationPaths;
        private readonly IProfilesConfig profilesConfig;
        private readonly IDirectoryHelper directoryHelper;

        [ImportingConstructor]
        public DeploySampleModulesHelper(IApplicationPaths applicationPaths, IProfilesConfig profilesConfig)
            : this(applicationPaths, profilesConfig, DirectoryHelper.Instance)
        {
        }

        internal DeploySampleModulesHelper([NotNull] IApplicationPaths applicationPaths, [NotNull] IProfilesConfig profilesConfig, [NotNull] IDirectoryHelper directoryHelper)
        {
            this.applicationPaths = applicationPaths;
            this.profilesConfig = profilesConfig;
            this.directoryHelper = directoryHelper;
        }

        public void Deploy()
        {
            if (Settings.Default.DeploySampleModules)
            {
                directoryHelper.CopyRecursively(Path.Combine(applicationPaths.ExecutablePath, "Modules"), profilesConfig.CafFilesDirectory);
            }
        }
    }
}
