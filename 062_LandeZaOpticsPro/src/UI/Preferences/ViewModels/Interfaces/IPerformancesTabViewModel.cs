using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Conversion;
using LandeZa.OpticsPro.UI.Preferences.Services;
using LandeZa.OpticsPro.UI.UserCall;
using PostSharp.Patterns.Diagnostics;
using PelveNex.Common.Tools;
using PelveNex.ImportResult;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// Groups the cache, processing, acceleration and UI settings models. Browse sets the cache
    /// location path.
    /// </summary>
    public interface IPerformancesTabViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets the Cache part view model.
        /// </summary>
        /// <value>
        /// Cache part view model.
        /// </value>
        ICacheServiceViewModel CacheService { get; }
        
        /// <summary>
        /// Gets the UI settings view model.
        /// </summary>
        IUISettingsViewModel UISettings { get; }

        /// <summary>
        /// Gets the Processing optimizer view model.
        /// </summary>
        IProcessingOptimizerViewModel ProcessingOptimizer { get; }

        /// <summary>
        /// Gets the Acceleration settings view model.
        /// </summary>
        IAccelerationSettingsViewModel AccelerationSettings { get; }

        /// <summary>
        /// Gets the Browse command.
        /// </summary>
        ICommand BrowseCommand { get; }

        /// <summary>
        /// Opens an open file dialog to set cache location path.
        /// </summary>
        void Browse();
    }
}
