using System.Collections.Generic;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Services;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Utilities;
using System.Net.NetworkInformation;
using LandeZa.OpticsPro.Statistic.Collector;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// UISettingsViewModel <see cref="IUISettingsViewModel"/>.
    /// </summary>
    public interface IUISettingsViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IUISettingsViewModel" /> is preference AutoDownloadCAF.
        /// </summary>
        /// <value><c>true</c> if preferences AutoDownloadCAF; otherwise, <c>false</c>.</value>
        bool AutoDownloadCAF { get; set; }

        /// <summary>
        /// Gets a value indicating whether this Can ForcePrimeOnSuperRAW (only DOP10 and FP5).
        /// </summary>
        /// <value><c>true</c> if [can force prime on superraw]; otherwise, <c>false</c>.</value>
        bool CanForcePrimeOnSuperRAW { get; }

        /// <summary>
        /// Gets or sets a value indicating whether preferences PrefsForcePrimeOnSuperRAW.
        /// </summary>
        /// <value><c>true</c> if preferences PrefsForcePrimeOnSuperRAW; otherwise, <c>false</c>.</value>
        bool ForcePrimeOnSuperRAW { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IUISettingsViewModel" /> is preference AutoApplySceneModePresets.
        /// </summary>
        /// <value><c>true</c> if preferences AutoApplySceneModePresets; otherwise, <c>false</c>.</value>
        bool AutoApplySceneModePresets { get; set; }

        /// <summary>
        /// Gets or sets the grid size.
        /// </summary>
        double PrefsGridSize { get; set; }

        /// <summary>
        /// Gets or sets the language for components (except LandeZa Optics Pro software)(ResourceManager Dictionary)- EN FR
        /// </summary>
        string PrefsLanguage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether need auto update.
        /// </summary>
        /// <value><c>true</c> if need auto update; otherwise, <c>false</c>.</value>
        bool PrefsAutoUpdate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IUISettingsViewModel" /> is authorized to collect data.
        /// </summary>
        /// <value><c>true</c> if collect data; otherwise, <c>false</c>.</value>
        bool AuthorizeToCollectData { get; set; }

        /// <summary>
        /// Use legacy merging algorithm
        /// </summary>
        bool PrefsUseLegacyFilmpackColorHandling { get; set; }

        /// <summary>
        /// raw, default preset
        /// </summary>
        IPreset DefaultRAWPreset { get; set; }

        /// <summary>
        /// rgb or tif, default preset
        /// </summary>
        IPreset DefaultRGBPreset { get; set; }

        /// <summary>
        /// The brightness of the photo area 0 to 5
        /// </summary>
        byte PrefsBackgroundColorLevel { get; set; }
    }
}
