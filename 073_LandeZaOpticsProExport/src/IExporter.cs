/*
 * Declares the exporter plug-in contract and the delegates used for export progress. ExportSession
 * calls it in order: Initialize and StartExportSession first, then PrepareFileExport, ExportFile
 * and FinishFileExport for each file, and finally EndExportSession and Cleanup.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Export
{
    public delegate void ExportProgressEventHandler(object sender, ExportProgressEventArgs e);
    public delegate void ExportFileStartedEventHandler(string filePath);
    public delegate void ExportFileProgressChangedEventHandler(object sender, ExportFileProgressChangedEventArgs e);

    [ExportModuleType]
    public interface IExporter : ISharedModule
    {
        #region Events

        /// <summary>
        /// ExportSession subscribes only while its file loop runs and relays each raise as worker
        /// progress code -2. It overwrites TotalBytesToExport with the file's length, or 0 if
        /// reading the length threw IOException.
        /// </summary>
        event ExportFileProgressChangedEventHandler FileExportProgressChanged;
        
        #endregion // Events

        #region Properties

        int PluginOrder
        {
            get;
        }

        UserControl About
        {
            get;
        }

        string Description
        {
            get;
        }

        /// <summary>
        /// Gets the last page export caption, this is required to override the last page
        /// export caption depending on the user actions
        /// </summary>
        string LastPageExportCaption
        {
            get;
        }

        Wizard ExportGUI
        {
            get;
        }

        BitmapSource Icon
        {
            get;
        }

        string Name
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether Finish page must be displayed after export or not
        /// </summary>
        bool ShowFinishPage
        {
            get;
        }

        bool ReportsSingleFileExportProgress
        {
            get;
        }

        ExportSession Session
        {
            get;
        }

        WizardPageController WizardController
        {
            get;
        }

        #endregion // Properties

        #region Methods

        bool CheckForUpdate();

        void Cleanup();

        void EndExportSession();

        /// <summary>
        /// The returned value is stored on the file; Abort ends the loop without calling
        /// FinishFileExport.
        /// </summary>
        ExportResult ExportFile(ExportedFile fileInfo);
        
        void FinishFileExport(ExportedFile fileInfo);

        Predicate<object> GetFilterOutputs();

        /// <summary>
        /// If this or StartExportSession returns false, ExportFiles returns false with status
        /// Finished and starts no worker.
        /// </summary>
        bool Initialize();

        bool IsReadyToExport();

        /// <summary>
        /// False skips the file: it is neither exported nor counted in progress.
        /// </summary>
        bool PrepareFileExport(ExportedFile fileInfo);

        bool StartExportSession();

        #endregion // Methods
    }
}
