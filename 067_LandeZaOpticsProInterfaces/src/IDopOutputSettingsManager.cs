namespace LandeZa.OpticsPro.Interfaces
{
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;

    /// <summary>
    /// Exported service holding the active file output settings, the full available set, and an XMP
    /// sidecar preference. It has methods to restore and save the settings.
    /// </summary>
    [ExportModuleType]
    public interface IDopOutputSettingsManager : IService
    {
        #region Properties

        /// <summary>
        /// An ObservableCollection, so bound views see additions and removals as they happen.
        /// </summary>
        ObservableCollection<IFileOutputSettings> ActiveOutputSettings { get; }

        IEnumerable<IFileOutputSettings> AvailableOutputSettings { get; }

        bool PrefsPreserveXmpSidecar { get; set; }

        #endregion Properties


        #region Public methods

        void RestoreSettings();

        void SaveCurrentSettings();

        #endregion Public methods
    }
}
