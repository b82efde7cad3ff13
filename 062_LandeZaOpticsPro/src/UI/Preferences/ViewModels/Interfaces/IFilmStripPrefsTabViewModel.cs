using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.UI.Preferences.Interfaces;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// UISettingsViewModel of the FilmStripPrefsTab panel. <see cref="IUISettingsViewModel"/>.
    /// </summary>
    public interface IFilmStripPrefsTabViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets the UI settings view model.
        /// </summary>
        IUISettingsViewModel UISettings { get; }

        /// <summary>
        /// Gets the thumbnail settings view model.
        /// </summary>
        IThumbnailSettingsViewModel ThumbnailSettings { get; }

		/// <summary>
		/// Gets and sets current display icc profile
		/// </summary>
		ImageIccProfile CurrentDisplayIcc { get; set; }

		/// <summary>
		/// Gets Display icc profiles
		/// </summary>
		IEnumerable<IDopIccProfile> Iccs { get; }

		/// <summary>
		/// Check display icc profile
		/// </summary>
		/// <returns>True if valid false otherwise</returns>
		bool CheckDisplayIccProfile();

    }
}
