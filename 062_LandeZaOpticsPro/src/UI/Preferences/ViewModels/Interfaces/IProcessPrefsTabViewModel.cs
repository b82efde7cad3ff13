using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Controls.ViewerFilmstrip.Commands;
using LandeZa.OpticsPro.Conversion;
using LandeZa.OpticsPro.Image;
using LandeZa.OpticsPro.OutputSettings;
using LandeZa.OpticsPro.ProcessWatchLog;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.ViewModels;
using LandeZa.OpticsPro.UI.Preferences.Services;
using LandeZa.OpticsPro.UI.VisualPresets.Services;
using PostSharp.Patterns.Diagnostics;
using PelveNex.Common.Tools;
using PelveNex.ImportResult;
using PostSharp.Patterns.Utilities;
using PelveNex.Common.Interfaces.Correction;
using PelveNex.CorrectionEngine.Settings.Applications;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using LandeZa.OpticsPro.UI.Preferences.Interfaces;
using System.Net.NetworkInformation;
using LandeZaFoundation.Utils;
using static PelveNex.Common.Interfaces.Correction.Constants;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Services;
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
