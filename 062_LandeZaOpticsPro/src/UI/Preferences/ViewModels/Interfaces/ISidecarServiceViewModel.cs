using System.Windows;
using PostSharp.Patterns.Diagnostics;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// Both flags are separate, so sidecars can be saved automatically without being loaded, and
    /// the reverse.
    /// </summary>
    public interface ISidecarServiceViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether sidecar data should be automatically read at images loading <see cref="ISidecarServiceViewModel#AutoLoadSidecars"/>.
        /// </summary>
        /// <value><see langword="true"/> if sidecars would be loaded; otherwise, <see langword="false"/>.</value>
        bool AutoLoadSidecars { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sidecar data should be automatically saved at each parameters change <see cref="ISidecarServiceViewModel#AutoSaveSidecars"/>.
        /// </summary>
        /// <value><see langword="true"/> if sidecars would be saved after each change; otherwise, <see langword="false"/>.</value>
        bool AutoSaveSidecars { get; set; }
    }
}
