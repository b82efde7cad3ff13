using System;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// This interface is implemented by all activable features of LandeZa Optics Pro.
    /// This interface must be shared so there will be one instance per 
    /// global catalog.
    /// </summary>
    [ExportModuleType]
    public interface IFeature : ISharedModule
    {
        /// <summary>
        /// Raised after the feature has reloaded.
        /// </summary>
        event Action<IFeature> Reloaded;

        /// <summary>
        /// Raised when the feature licence changes.
        /// </summary>
        event Action<IFeature> LicenseUpdated;

        /// <summary>
        /// Returns true if the feature license is available and can be loaded, false otherwise.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// The name of the feature as should be displayed by the UI
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Version of the activation plugin as displayed by UI
        /// </summary>
        string DisplayVersion { get; }

        /// <summary>
        /// The version of the feature.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gets the name of the feature, concatenated with version and build number.
        /// </summary>
        string DisplayNameAndVersion { get; }

        /// <summary>
        /// Returns true if the clock state is ok, false if the clock has been rewind.
        /// Warning: this method is not a simple getter since it accesses the file system and the registry.
        /// </summary>
        bool IsClockValid { get; }

        /// <summary>
        /// Save the license and reload the feature.
        /// </summary>
        void SaveLicenseAndReload( string license, ILicenseRequestInfo licenseRequestInfo );
    }
}
