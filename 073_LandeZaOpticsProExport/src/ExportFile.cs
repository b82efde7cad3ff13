using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;

namespace LandeZa.OpticsPro.Export
{
    /// <summary>
    /// Wrapper class for exporter file related events
    /// </summary>
    public class ExportProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportProgressEventArgs"/> class.
        /// </summary>
        public ExportProgressEventArgs()
        {
            // All counters start at zero, so an empty instance reports no progress.
            this.TotalFiles = 0;
            this.Percentage = 0;
            this.ExportedFilesCount = 0;
        }
        /// <summary>
        ///  Gets or sets TotalFilesToBeExported
        /// </summary>
        public int TotalFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Percentage
        /// </summary>
        public int Percentage
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Number of files exported successfully
        /// </summary>
        public int ExportedFilesCount
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Provides data for SingleFileExportProgressChanged event.
    /// </summary>
    public class ExportFileProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// TotalBytesToExport is overwritten by the session with the size of the current file
        /// before this reaches subscribers, so exporters need only fill BytesCompleted.
        /// </summary>
        public ExportFileProgressChangedEventArgs()
        {
            this.BytesCompleted = 0;
            this.TotalBytesToExport = 0;
        }

        /// <summary>
        /// Gets or sets the number of bytes completed
        /// </summary>
        public long BytesCompleted
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the total number of bytes to export
        /// </summary>
        public long TotalBytesToExport
        {
            get;
            set;
        }
    }
}
