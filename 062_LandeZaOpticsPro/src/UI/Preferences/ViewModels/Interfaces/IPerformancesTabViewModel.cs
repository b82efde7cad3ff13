using System.Windows;
using System.Windows.Input;
using PostSharp.Patterns.Diagnostics;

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
