/*
 * Exported shared module contract that supplies folder paths and Windows registry keys.
 * Application data paths appear at common, local and roaming scope, each in the two variants
 * described below. The remaining properties give single paths for updates, the executable, crash
 * reports, logs, the Caf list, preferences, samples, presets and external editors.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using Microsoft.Win32;

    [ExportModuleType]
    public interface IApplicationPaths : ISharedModule
    {
        #region Properties

        /// <summary>
        /// Paths come in pairs: the LandeZa variant is company-wide and the Dop variant is
        /// product-specific.
        /// </summary>
        string CommonApplicationDataPathLandeZa { get; }

        string CommonApplicationDataPathDop { get; }

        string LocalApplicationDataPathLandeZa { get; }

        string LocalApplicationDataPathDop { get; }

        string RoamingApplicationDataPathLandeZa { get; }

        string RoamingApplicationDataPathDop { get; }

        string UpdatePath { get; }

        string ExecutablePath { get; }

        string CrashReportPath { get; }

        string LogPath { get; }

        string CafListPath { get; }

        string PreferencesPath { get; }

        string SamplesPath { get; }

        string PresetsPath { get; }

        string ExternalEditorsPath { get; }

        #endregion Properties


        #region Public Methods

		/// <summary>
		/// The registry accessors split by name into user-level and machine-level keys, and the Dop
		/// keys are further split by current version. Each returns a Microsoft.Win32 RegistryKey.
		/// </summary>
		RegistryKey GetRegistryUserPathLandeZa();

		RegistryKey GetRegistryUserPathDopCurrentVersion();

		RegistryKey GetRegistryUserPathDopCurrentVersionFull();

		RegistryKey GetRegistryMachinePathDop();

		RegistryKey GetRegistryMachinePathDopCurrentVersion();

		#endregion Public Methods
	}
}
