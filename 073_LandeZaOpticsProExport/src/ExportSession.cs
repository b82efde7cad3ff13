using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Export
{
    /// <summary>
    /// Exporter Wrapper or controller class
    /// that controls export process like
    /// export, cancel, cleanup etc
    /// </summary>
    public class ExportSession
    {
        #region Fields

        /// <summary>
        /// Worker thread to export files
        /// </summary>
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// Class that exports files and used which ever exporter is needed
        /// </summary>
        private readonly IExporter exporter;

        /// <summary>
        /// Keeps track of number of files currently exported
        /// </summary>
        private int exportedCount = 0;

        /// <summary>
        /// Current file size being exported
        /// </summary>
        private long currentFileSize = 0;

        #endregion // Fields

        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Events

        #region Events

        /// <summary>
        /// Event raised whenever a file has been exported
        /// </summary>
        public event ExportProgressEventHandler OnFileExported;

        /// <summary>
        /// Event raised when save is finished
        /// </summary>
        public event EventHandler OnExportFinished;

        /// <summary>
        /// Event raised when the save process starts
        /// </summary>
        public event ExportProgressEventHandler OnExportStarted;

        /// <summary>
        /// Event raised when the save single file starts
        /// </summary>
        public event ExportFileStartedEventHandler OnSingleFileExportStarting;

        /// <summary>
        /// Event raised when the progress of exporting a 
        /// single file changes
        /// </summary>
        public event ExportFileProgressChangedEventHandler OnSingleFileExportProgressChanged;

        #endregion // Events

        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Construction / Destruction

        #region Construction / Destruction

        public ExportSession(IExporter exporter)
            : this()
        {
            this.exporter = exporter;
        }

        private ExportSession()
        {
            this.Status = ExportStatus.Idle;
            this.Files = new ExportedList();
        }

        #endregion // Construction / Destruction

        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Public interface.

        #region Properties

        /// <summary>
        /// Gets files that are selected for export
        /// </summary>
        public ExportedList Files
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the current Status of the Exporter
        /// </summary>
        public ExportStatus Status
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or Sets whether the process was cancelled or not
        /// </summary>
        /// <value><c>true</c> if cancelled; otherwise, <c>false</c>.</value>
        public bool Cancelled
        {
            get;
            set;
        }

        #endregion // Properties

        #region Public methods

        /// <summary>
        /// Refreshes the list on the UI Thread
        /// </summary>
        public void RefreshList()
        {
            // Uses the default view of Files, so it affects only views bound to that same list.
            var collectionViewSource = CollectionViewSource.GetDefaultView(this.Files);
            if (collectionViewSource != null)
            {
                collectionViewSource.Refresh();
            }
        }

        /// <summary>
        /// Start Exporting Files
        /// </summary>
        /// <returns>true if everything was setup correctrly</returns>
        public bool ExportFiles()
        {
            // Running is set before Initialize so observers see the session as busy during setup;
            // either setup failure moves it straight to Finished.
            this.Status = ExportStatus.Running;

            if (this.exporter.Initialize())
            {
                if (this.exporter.StartExportSession())
                {
                    this.Status = ExportStatus.Running;
                    this.backgroundWorker = new BackgroundWorker();
                    this.backgroundWorker.DoWork += new DoWorkEventHandler(this.DoWork);
                    this.backgroundWorker.WorkerReportsProgress = true;
                    this.backgroundWorker.WorkerSupportsCancellation = true;
                    this.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.ProgressChanged);
                    this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.RunWorkerCompleted);

                    // Raised on the caller's thread before the worker starts, so handlers run
                    // before any file progress. TotalFiles is the list count at this moment.
                    ExportProgressEventHandler m = this.OnExportStarted;
                    if (m != null)
                    {
                        m(this, new ExportProgressEventArgs { ExportedFilesCount = 0, Percentage = 0, TotalFiles = this.Files.Count });
                    }
                    // Returns as soon as the worker is queued; completion is signalled only by
                    // OnExportFinished.
                    this.backgroundWorker.RunWorkerAsync();
                }
                else
                {
                    this.Status = ExportStatus.Finished;
                    return false;
                }
            }
            else
            {
                this.Status = ExportStatus.Finished;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cancels the background thread
        /// </summary>
        public void CancelExport()
        {
            // Requests cancellation only; the loop checks it between files, so the file in
            // progress finishes first. Before ExportFiles has run this does nothing.
            if (this.backgroundWorker != null)
            {
                this.backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Event Handler that raises the OnExportFinished event
        /// after export has completed
        /// </summary>
        /// <param name="sender">The background worker reference</param>
        /// <param name="e">RunWorkerCompletedEventArgs instance</param>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var h = this.OnExportFinished;
            if (h != null)
            {
                // The completion args carry any error raised on the worker thread.
                h(this, e);
            }
        }

        /// <summary>
        /// Event Handler that is used to fire the OnFileExported event
        /// This event is fired whenever a file is exported successfully
        /// </summary>
        /// <param name="sender">The background worker reference</param>
        /// <param name="e">ProgressChangedEventArgs instance</param>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress codes: -1 means a file is starting (UserState is the ExportedFile), -2
            // means byte progress within a file (UserState is the event args), and 0..100 means
            // overall percent after a file has finished.
            if (e.ProgressPercentage == -1)
            {
                // Raise OnSingleFileExportStarting event
                var handler = this.OnSingleFileExportStarting;
                if (handler != null)
                {
                    ExportedFile exportedFile = (ExportedFile)e.UserState;
                    handler(exportedFile.Path);
                }
            }
            else if (e.ProgressPercentage == -2)
            {
                // Raise SingleFileExportProgressChanged event
                var handler = this.OnSingleFileExportProgressChanged;
                if (handler != null)
                {
                    ExportFileProgressChangedEventArgs args = (ExportFileProgressChangedEventArgs)e.UserState;
                    // Reads currentFileSize, which the worker thread writes, so the size can
                    // belong to a later file if reports are handled late.
                    args.TotalBytesToExport = this.currentFileSize;
                    handler(this, args);
                }
            }
            else
            {
                // Raise OnFileExported event
                var handler = this.OnFileExported;
                if (handler != null)
                {
                    ExportProgressEventArgs args = new ExportProgressEventArgs();
                    args.TotalFiles = this.Files.Count;
                    args.ExportedFilesCount = this.exportedCount;
                    args.Percentage = e.ProgressPercentage;
                    handler(this, args);
                }
            }
        }

        /// <summary>
        /// Thread function for the background thread
        /// </summary>
        /// <param name="sender">Thread that raised the event</param>
        /// <param name="e">DoWorkEventArgsInstance</param>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            this.InternalExportFiles();
        }


        /// <summary>
        /// Performs various functions & calls corresponding exporter's methods
        /// to setup & perform the export process
        /// </summary>
        private void InternalExportFiles()
        {
            // The count is taken once; Files must not change while the worker iterates, or the
            // enumerator throws.
            int numberOfFilesToBeExported = this.Files.Count;
            this.exportedCount = 0;

            // Byte progress from the exporter is marshalled through ReportProgress so subscribers
            // receive it like the other progress reports.
            ExportFileProgressChangedEventHandler singleFileExportProgressHandler = new ExportFileProgressChangedEventHandler(this.FileExportProgressChanged);
            exporter.FileExportProgressChanged += singleFileExportProgressHandler;

            // Export the files one by one
            try
            {
                foreach (ExportedFile exportedFile in this.Files)
                {
                    // Reset first so a file whose length cannot be read reports a total size of 0.
                    this.currentFileSize = 0;

                    try
                    {
                        FileInfo fileInfo = new FileInfo(exportedFile.Path);
                        this.currentFileSize = fileInfo.Length;
                    }
                    catch (IOException)
                    {
                        // Display no error
                    }

                    // Check for cancellation
                    if (this.backgroundWorker.CancellationPending)
                    {
                        this.Cancelled = true;
                        break;
                    }
                    else
                    {
                        // Prepare for the export
                        var prepareSuccess = this.exporter.PrepareFileExport(exportedFile);

                        // A file that fails preparation is neither exported nor counted, so the
                        // percentage can stay below 100.
                        if (prepareSuccess)
                        {
                            this.backgroundWorker.ReportProgress(-1, exportedFile);

                            // Export the file
                            exportedFile.ExportResult = this.exporter.ExportFile(exportedFile);

                            // See whether file export succeeded or not
                            if (exportedFile.ExportResult == ExportResult.Abort || this.backgroundWorker.CancellationPending)
                            {
                                this.Cancelled = true;
                                break;
                            }
                            else
                            {
                                // Finish the single file export
                                this.exporter.FinishFileExport(exportedFile);
                            }

                            // Update the progress status bar
                            this.exportedCount++;
                            // Integer percent; for example 2 of 3 files gives 66. The loop never runs
                            // on an empty list, so there is no division by zero.
                            int progressPercentage = (this.exportedCount * 100) / numberOfFilesToBeExported;

                            // Update the status message and progress bar
                            this.backgroundWorker.ReportProgress(progressPercentage);
                        }
                    }
                }
            }
            finally
            {
                // Unsubscribed before the session ends so no byte progress is reported after the loop.
                this.exporter.FileExportProgressChanged -= singleFileExportProgressHandler;

                // End exporter session
                this.exporter.EndExportSession();

                // Cleanup exporter
                this.exporter.Cleanup();

                // Set status to finished
                this.Status = ExportStatus.Finished;
            }
        }

        /// <summary>
        /// Called on the thread the exporter raises its event from, and forwards the args object
        /// itself to the UI side.
        /// </summary>
        private void FileExportProgressChanged(object sender, ExportFileProgressChangedEventArgs e)
        {
            this.backgroundWorker.ReportProgress(-2, e);
        }

        #endregion //Private methods    
    }

    #region ExportResult Code

    /// <summary>
    /// File export results
    /// </summary>
    public enum ExportResult
    {
        /// <summary>
        /// Waiting is the default value for a file that has not been exported yet.
        /// </summary>
        Waiting = 0,
        Success = 1,
        Error = 2,
        Skipped = 3,
        Abort = 4
    }

    #endregion // ExportResult code

    #region ExportMode Code

    /// <summary>
    /// Export status enum
    /// </summary>
    public enum ExportStatus
    {
        Idle = 0,
        /// <summary>
        /// Idle only before the first export; Finished is set after success, setup failure or
        /// cancellation.
        /// </summary>
        Running,
        Finished,
    }

    #endregion // ExportMode code
}
