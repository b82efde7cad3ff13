using System;
using System.IO;
using PelveNex.Helpers;

namespace PelveNex.IO
{
    /// <summary>
    /// One file operation: a source and, for a copy or move, a destination (null for a delete).
    /// Its outcome is set once it ran: Error stays null on success.
    /// </summary>
    public class Operation
    {
        public Operation(string sourceFilepath, string destinationFilepath)
        {
            SourceFilepath = sourceFilepath;
            DestinationFilepath = destinationFilepath;
        }

        public string SourceFilepath { get; private set; }

        public string DestinationFilepath { get; private set; }

        public Exception Error { get; private set; }

        /// <summary>
        /// True once UpdateStatus was called.
        /// </summary>
        public bool IsDone { get; private set; }

        /// <summary>
        /// Bytes of the source file; 0 for a folder or a missing file.
        /// </summary>
        public long OperationSize
        {
            get
            {
                try
                {
                    return File.Exists(SourceFilepath) ? new FileInfo(SourceFilepath).Length : 0;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A source that exists as a folder, or whose text ends with a separator.
        /// </summary>
        public bool IsSourceDirectory()
        {
            return Directory.Exists(SourceFilepath) || PathHelper.IsDirectory(SourceFilepath);
        }

        /// <summary>
        /// Records the outcome: null for success, else the error.
        /// </summary>
        public void UpdateStatus(Exception error)
        {
            Error = error;
            IsDone = true;
        }
    }
}
