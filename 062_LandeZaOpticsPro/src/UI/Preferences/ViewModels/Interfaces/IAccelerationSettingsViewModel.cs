using System.Windows;
using PostSharp.Patterns.Diagnostics;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// The OpenCL flags only matter where OpenClAvailable is true. PrefsForceOpenCLAcceleration is
    /// read-only, so the customer preference cannot be changed here.
    /// </summary>
    public interface IAccelerationSettingsViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether acceleration will be used, is the Acceleration settings is enable or disable.
        /// </summary>
        /// <value><see langword="true" /> is Acceleration settings is enable, otherwise <see langword="false" />.</value>
        bool PrefsGPUAcceleration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether OpenCL is to be used instead of GPU.
        /// </summary>
        bool PrefsOpenCLAcceleration { get; set; }

        /// <summary>
        /// forced by customer preference.
        /// </summary>
        bool PrefsForceOpenCLAcceleration { get; }

        /// <summary>
        /// Gets a value indicating whether the OpenCL is available.
        /// </summary>
        bool OpenClAvailable { get; }

        /// <summary>
        /// Read-only capability flags that the view uses to enable options and show warnings.
        /// </summary>
        bool OpenClRecommended { get; }

        /// <summary>
        /// Gets a value indicating whether [show open cl slower warning].
        /// </summary>
        bool ShowOpenClSlowerWarning { get; }

        /// <summary>
        /// Read-only, so it shows what the machine supports rather than what the user chose.
        /// </summary>
        bool GpuAvailable { get; }
    }
}
