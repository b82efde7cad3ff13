using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Session;
using FileExport.Interfaces;

namespace FileExport.Plugin
{
    /// <summary>
    /// Provides data used during image export. This provides the session information, defines an OptionSettings used for dynamic export and the collections of export setting.
    /// </summary>
    internal class FileExportSession : IFileExportSession
    {
        /// <summary>
        /// Every settings property reads through to this manager on each access; nothing is cached
        /// in the session.
        /// </summary>
        private readonly IDopOutputSettingsManager outputSettingsManager;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FileExportSession" /> class.
        /// </summary>
        /// <param name="outputSettingsManager">The settings manager.</param>
        /// <param name="exportItems">The export items.</param>
        public FileExportSession(IDopOutputSettingsManager outputSettingsManager, IEnumerable<IExportItem> exportItems)
        {
            if (outputSettingsManager == null)
            {
                throw new ArgumentNullException("outputSettingsManager");
            }
            if (exportItems == null)
            {
                throw new ArgumentNullException("exportItems");
            }

            // exportItems is stored as given, not copied. A lazy sequence is re-evaluated every
            // time ExportItems is enumerated.
            this.outputSettingsManager = outputSettingsManager;
            this.ExportItems = exportItems;
        }

        #region IFileExportSession Members

        /// <summary>
        /// Gets the export items that will be used to export images.
        /// </summary>
        /// <value>A collection of images that will be exported.</value>
        public IEnumerable<IExportItem> ExportItems { get; private set; }

        /// <summary>
        /// Gets the default export settings collection.
        /// </summary>
        /// <value>The default settings collection.</value>
        public IEnumerable<IFileOutputSettings> DefaultOutputSettings
        {
            get
            {
                return this.outputSettingsManager.AvailableOutputSettings;
            }
        }

        /// <summary>
        /// Gets the user export settings collection.
        /// </summary>
        /// <value>The user settings collection.</value>
        public ObservableCollection<IFileOutputSettings> OutputSettingsCollection
        {
            // This is the manager's live collection, so additions and removals made here change
            // the active settings at once. Save hands them to SaveCurrentSettings.
            get
            {
                return this.outputSettingsManager.ActiveOutputSettings;
            }
        }

        /// <summary>
        /// Saves the current User Settings collection.
        /// </summary>
        public void Save()
        {
            this.outputSettingsManager.SaveCurrentSettings();
        }

        #endregion IFileExportSession Members
    }
}
