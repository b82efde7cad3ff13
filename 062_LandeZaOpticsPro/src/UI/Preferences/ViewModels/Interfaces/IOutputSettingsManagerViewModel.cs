using System.Windows;
using System.Xml.Serialization;
using LandeZa.OpticsPro.OutputSettings;
using LandeZa.OpticsPro.Services;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// Applies when a raw picture is deleted and controls whether its XMP sidecar is kept.
    /// </summary>
    public interface IOutputSettingsManagerViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Preserve XMP sidecar files when deleting raw picture
        /// </summary>
        /// <returns><see langword="true"/> is XMP files will be preserved, otherwise <see langword="false"/></returns>
        bool PrefsPreserveXmpSidecar { get; set; }
    }
}
