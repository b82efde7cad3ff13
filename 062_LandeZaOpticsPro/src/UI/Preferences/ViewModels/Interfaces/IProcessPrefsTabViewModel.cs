using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.OutputSettings;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Utilities;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using LandeZa.OpticsPro.UI.Preferences.Interfaces;
using System.Net.NetworkInformation;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// Output setting Preferences panel view model.
    /// </summary>
    public interface IProcessPrefsTabViewModel : IPreferencesViewModel
    {

        /// <summary>
        /// Gets the Process Optimizer view model.
        /// </summary>
        IProcessingOptimizerViewModel ProcessingOptimizer { get; }

        /// <summary>
        /// Gets the Output Settings Manager view model.
        /// </summary>
        IOutputSettingsManagerViewModel OutputSettingsManager { get; }

        /// <summary>
        /// Gets the ResetRaw command.
        /// </summary>
        ICommand ResetRawCommand { get; }

        /// <summary>
        /// Gets the ResetRgb command.
        /// </summary>
        ICommand ResetRgbCommand { get; }

        /// <summary>
        /// Executes the ResetRaw command.
        /// </summary>
        void ResetRaw();

        /// <summary>
        /// Executes the ResetRGB command.
        /// </summary>
        void ResetRgb();
    }
}
