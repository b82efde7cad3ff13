using System;
using System.Collections.Generic;
using System.Linq;
using PelveNex.IO.Exceptions;

namespace PelveNex.IO
{
    /// <summary>
    /// A set of file operations run together: PreProcess checks them, Process runs them, and the
    /// group then reports success (every operation without error) or failure.
    /// </summary>
    public abstract class OperationGroupBase
    {
        /// <summary>
        /// Win32 and shell error codes that have their own message.
        /// </summary>
        private const int ErrorAccessDenied = 5;
        private const int ErrorWriteProtect = 19;
        private const int ShellErrorAccessDeniedSource = 0x78;

        private readonly List<Operation> operations;

        protected OperationGroupBase(IOperationProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            // Read once, so the group works on a fixed list.
            operations = provider.GetOperations().ToList();
        }

        /// <summary>
        /// Raised when an operation starts.
        /// </summary>
        public event Action<OperationGroupBase, Operation> OperationChanged;

        /// <summary>
        /// Progress of the current operation in percent, with the bytes it moved once it ended.
        /// </summary>
        public event Action<OperationGroupBase, int, long?> ProgressionChanged;

        public IEnumerable<Operation> Operations
        {
            get { return operations; }
        }

        /// <summary>
        /// False until Process ran; then whether every operation succeeded.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// Checks the operations; when the checks fail the group will not run, and the operations
        /// that passed them are marked NotExecutedException.
        /// </summary>
        public bool PreProcess()
        {
            var ok = PreProcessInternal();
            if (!ok)
            {
                Skip();
            }
            return ok;
        }

        /// <summary>
        /// Runs the operations; any left without a status are marked NotExecutedException, or with
        /// the exception that stopped the run.
        /// </summary>
        public void Process()
        {
            Exception failure = null;
            try
            {
                ProcessInternal();
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            foreach (var operation in operations.Where(x => !x.IsDone))
            {
                operation.UpdateStatus(failure ?? new NotExecutedException());
            }

            Success = operations.All(x => x.Error == null);
            if (Success == true)
            {
                OperationGroupSucceeded();
            }
            else
            {
                OperationGroupFailed();
            }
        }

        public void CancelProcess()
        {
            Cancel();
        }

        /// <summary>
        /// Marks the group failed without running it: operations without a status get error, or a
        /// NotExecutedException.
        /// </summary>
        internal void Skip(Exception error = null)
        {
            foreach (var operation in operations.Where(x => !x.IsDone))
            {
                operation.UpdateStatus(error ?? new NotExecutedException());
            }
            Success = false;
        }

        protected internal abstract bool PreProcessInternal();

        protected internal abstract void ProcessInternal();

        protected internal abstract void Cancel();

        protected virtual void OperationGroupSucceeded()
        {
        }

        protected virtual void OperationGroupFailed()
        {
        }

        protected void RaiseOperationChanged(Operation operation)
        {
            var localEvent = OperationChanged;
            if (localEvent != null)
            {
                localEvent(this, operation);
            }
        }

        protected void RaiseProgressionChanged(int percentage, long? transferredSize)
        {
            var localEvent = ProgressionChanged;
            if (localEvent != null)
            {
                localEvent(this, percentage, transferredSize);
            }
        }

        /// <summary>
        /// Message for an error code of a file operation.
        /// </summary>
        protected static string GetLocalizedErrorString(int errorCode)
        {
            switch (errorCode)
            {
                case ErrorAccessDenied:
                case ShellErrorAccessDeniedSource:
                    return Properties.Resources.PathAccessDenied;
                case ErrorWriteProtect:
                    return Properties.Resources.PathReadOnly;
                default:
                    return Properties.Resources.IOUnknownError;
            }
        }
    }
}
