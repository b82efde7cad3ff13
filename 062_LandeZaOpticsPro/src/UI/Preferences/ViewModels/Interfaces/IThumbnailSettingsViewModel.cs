using LandeZa.OpticsPro.Interfaces.Preferences;
using PostSharp.Patterns.Utilities;
using System.Net.NetworkInformation;
using System.Windows;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// ThumbnailSettings <see cref="IThumbnailSettingsViewModel" />.
    /// </summary>
    public interface IThumbnailSettingsViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets or sets the display mode of file name on thumbnail image.
        /// </summary>
        PrefsShowThumbnail PrefsShowThumbnailName { get; set; }

        /// <summary>
        /// Gets or sets the display mode of the edition state (EDITED/VIRGIN) on thumbnail image.
        /// </summary>
        PrefsShowThumbnail PrefsShowThumbnailState { get; set; }

        /// <summary>
        /// Gets or sets the display mode of The Yes/No/Pending state (FINV_ TO_KEEP_STATE,...) on thumbnail image.
        /// </summary>
        PrefsShowThumbnail PrefsShowThumbnailYNP { get; set; }

        /// <summary>
        /// Gets or sets the display mode of stars ranking on thumbnail image.
        /// </summary>
        PrefsShowThumbnail PrefsShowThumbnailStars { get; set; }

        /// <summary>
        /// Gets or sets the display mode of LANDEZA requirement modules state (plus/check) on thumbnail image.
        /// </summary>
        PrefsShowThumbnail PrefsShowThumbnailLandezaModule { get; set; }

        /// <summary>
        /// Gets or sets the display mode of the delete button on thumbnail image.
        /// </summary>
        PrefsShowThumbnail PrefsShowThumbnailDelete { get; set; }
    }
}
