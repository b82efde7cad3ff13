using System;
using System.IO;
using PelveNex.IO.Exceptions;

namespace PelveNex.IO
{
    /// <summary>
    /// Copies each operation's source file to its destination path. A group (an image and its
    /// sidecars) runs only if every source exists and no destination is taken.
    /// </summary>
    public class OperationGroupCopy : OperationGroupBase
    {
        /// <summary>
        /// Windows MAX_PATH counts the terminating null, so a full path may hold 259 characters.
        /// </summary>
        internal const int MaxPathLength = 260;

        private volatile bool cancelRequested;

        public OperationGroupCopy(IOperationProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Too-long destination paths, missing sources and taken destinations fail their operation;
        /// a destination that is the source itself under another case (a case-only rename) is not
        /// taken.
        /// </summary>
        protected internal override bool PreProcessInternal()
        {
            var ok = true;
            foreach (var operation in Operations)
            {
                var destination = operation.DestinationFilepath;
                if (destination.Length >= MaxPathLength)
                {
                    operation.UpdateStatus(new FilePathTooLongException(new PathTooLongException(string.Format(
                        "The destination path '{0}' has {1} characters; at most {2} are allowed.", destination, destination.Length, MaxPathLength - 1))));
                }
                else if (!File.Exists(operation.SourceFilepath))
                {
                    operation.UpdateStatus(new FileNotFoundException("The source file does not exist", operation.SourceFilepath));
                }
                else if ((File.Exists(destination) || Directory.Exists(destination)) && !IsSameFile(operation.SourceFilepath, destination))
                {
                    operation.UpdateStatus(new FileAlreadyExistException(destination));
                }
                else
                {
                    continue;
                }
                ok = false;
            }
            return ok;
        }

        protected internal override void ProcessInternal()
        {
            foreach (var operation in Operations)
            {
                if (cancelRequested)
                {
                    break;
                }
                var operationSize = operation.OperationSize;
                RaiseOperationChanged(operation);
                RaiseProgressionChanged(0, null);
                try
                {
                    Transfer(operation.SourceFilepath, operation.DestinationFilepath);
                    operation.UpdateStatus(null);
                }
                catch (PathTooLongException ex)
                {
                    operation.UpdateStatus(new FilePathTooLongException(ex));
                }
                catch (Exception ex)
                {
                    operation.UpdateStatus(ex);
                }
                RaiseProgressionChanged(100, operationSize);
            }
        }

        /// <summary>
        /// Stops before the next operation; the one running ends first.
        /// </summary>
        protected internal override void Cancel()
        {
            cancelRequested = true;
        }

        /// <summary>
        /// Copies one file; the destination must not exist.
        /// </summary>
        protected virtual void Transfer(string source, string destination)
        {
            File.Copy(source, destination, false);
        }

        private static bool IsSameFile(string source, string destination)
        {
            return string.Equals(Path.GetFullPath(source), Path.GetFullPath(destination), StringComparison.OrdinalIgnoreCase);
        }
    }
}
