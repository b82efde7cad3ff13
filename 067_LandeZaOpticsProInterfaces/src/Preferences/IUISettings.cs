/*
 * User-interface preferences exposed as an exportable settings module: language, updates, data
 * collection, default RAW and RGB presets, viewer background and grid size. Only grid size, the
 * two default presets and auto-update have change events, so consumers of the other properties
 * must re-read them.
 */
namespace LandeZa.OpticsPro.Interfaces.Preferences
{
    using System;
    using System.Windows.Media;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IUISettings : ISettings
    {
        string PrefsLanguage { get; set; }

        bool PrefsAutoUpdate { get; set; }

        bool AuthorizeToCollectData { get; set; }

        bool PrefsUseLegacyFilmpackColorHandling { get; set; }

        string DefaultRAWPreset { get; set; }

        string DefaultRGBPreset { get; set; }

        bool EmptyFeedbackPushRequired { get; set; }

        Color ViewerBackgroundColor { get; set; }

        /// <summary>
        /// Read-only; the implementation decides whether ViewerBackgroundColor counts as the
        /// default.
        /// </summary>
        bool IsDefaultViewerBackgroundColor { get; }

        bool AutoDownloadCAF { get; set; }

        bool ForcePrimeOnSuperRAW { get; set; }

        bool AutoApplySceneModePresets { get; set; }

        /// <summary>
        /// Whether the low-scale preview runs the raw noise reduction.
        /// </summary>
        bool NoiseReductionLowScalePreviewEnabled { get; }

        double PrefsGridSize { get; set; }

        event Action<double> GridSizeChanged;

        event Action<string> DefaultRawPresetChanged;

        event Action<string> DefaultRGBPresetChanged;

        event Action<bool> AutoUpdateChanged;
    }
}
