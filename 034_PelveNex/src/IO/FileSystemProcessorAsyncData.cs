using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelveNex.IO.Exceptions;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace PelveNex.IO
{
    /// <summary>
    /// State of a file system run: progress in bytes and percent, completion and errors. Its
    /// events and property changes are raised on the run's background thread.
    /// </summary>
    public class FileSystemProcessorAsyncData : INotifyPropertyChanged
    {
        private readonly List<OperationGroupBase> operationGroups;
        private readonly object currentGroupLock = new object();
        private OperationGroupBase currentGroup;
        private volatile bool cancelRequested;
        private int started;
        private int completedOperations;
        private long transferredOperationsSize;
        private uint progressionPercent;
        private bool completed;
        private bool hasError;

        internal FileSystemProcessorAsyncData(IEnumerable<OperationGroupBase> operationGroups)
        {
            this.operationGroups = operationGroups.ToList();
            TotalOperationsSize = this.operationGroups.SelectMany(group => group.Operations).Sum(operation => operation.OperationSize);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after each group that ran, with the statuses of its operations set.
        /// </summary>
        public event Action<OperationGroupBase> OperationDone;

        /// <summary>
        /// Raised once, after Completed became true.
        /// </summary>
        public event Action<FileSystemProcessorAsyncData> ProcessCompleted;

        public IEnumerable<OperationGroupBase> OperationGroups
        {
            get { return operationGroups; }
        }

        public int TotalOperationsGroups
        {
            get { return operationGroups.Count; }
        }

        /// <summary>
        /// Bytes of all source files, read when the run was prepared.
        /// </summary>
        public long TotalOperationsSize { get; private set; }

        /// <summary>
        /// Bytes of the operations that ended, whether they succeeded or not.
        /// </summary>
        public long TransferredOperationsSize
        {
            get { return Interlocked.Read(ref transferredOperationsSize); }
        }

        /// <summary>
        /// Share of the bytes done; by number of operations when there are no bytes (folders,
        /// empty files).
        /// </summary>
        public uint ProgressionPercent
        {
            get { return progressionPercent; }
            private set
            {
                if (progressionPercent != value)
                {
                    progressionPercent = value;
                    OnPropertyChanged("ProgressionPercent");
                }
            }
        }

        public bool Completed
        {
            get { return completed; }
            private set
            {
                completed = value;
                OnPropertyChanged("Completed");
            }
        }

        /// <summary>
        /// True once the run ended with a group that did not succeed (cancelled ones included).
        /// </summary>
        public bool HasError
        {
            get { return hasError; }
            private set
            {
                hasError = value;
                OnPropertyChanged("HasError");
            }
        }

        /// <summary>
        /// Starts the run on a background thread; later calls do nothing.
        /// </summary>
        public void StartAsync()
        {
            if (Interlocked.Exchange(ref started, 1) == 0)
            {
                Task.Factory.StartNew(Run, TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Stops the run: the running group stops after its current operation and the groups left
        /// are not run (their operations get a NotExecutedException). Returns once the running group
        /// stopped.
        /// </summary>
        public void Cancel()
        {
            cancelRequested = true;
            OperationGroupBase group;
            lock (currentGroupLock)
            {
                group = currentGroup;
            }
            if (group != null)
            {
                group.CancelProcess();
            }
        }

        /// <summary>
        /// Runs the groups in order, then marks the run completed.
        /// </summary>
        internal void Run()
        {
            foreach (var group in operationGroups)
            {
                if (cancelRequested)
                {
                    group.Skip();
                    continue;
                }
                group.ProgressionChanged += OnProgressionChanged;
                try
                {
                    if (group.PreProcess())
                    {
                        lock (currentGroupLock)
                        {
                            currentGroup = group;
                        }
                        group.Process();
                    }
                    else
                    {
                        // The operations that failed the checks were not counted as done yet.
                        foreach (var operation in group.Operations)
                        {
                            OnProgressionChanged(group, 100, operation.OperationSize);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.IO().Warn(ex, "An operation group of the file system processor threw an exception");
                    group.Skip(ex);
                }
                finally
                {
                    lock (currentGroupLock)
                    {
                        currentGroup = null;
                    }
                    group.ProgressionChanged -= OnProgressionChanged;
                }

                var localEvent = OperationDone;
                if (localEvent != null)
                {
                    localEvent(group);
                }
            }

            HasError = operationGroups.Any(group => !group.Success);
            Completed = true;
            var completedEvent = ProcessCompleted;
            if (completedEvent != null)
            {
                completedEvent(this);
            }
        }

        /// <summary>
        /// Groups report 0 when an operation starts and 100 with its bytes when it ends.
        /// </summary>
        private void OnProgressionChanged(OperationGroupBase group, int percentage, long? transferredSize)
        {
            if (!transferredSize.HasValue)
            {
                return;
            }
            Interlocked.Add(ref transferredOperationsSize, transferredSize.Value);
            var done = Interlocked.Increment(ref completedOperations);
            OnPropertyChanged("TransferredOperationsSize");

            var totalOperations = operationGroups.Sum(g => g.Operations.Count());
            var percent = TotalOperationsSize > 0
                ? TransferredOperationsSize * 100 / TotalOperationsSize
                : (totalOperations > 0 ? done * 100L / totalOperations : 100);
            ProgressionPercent = (uint)Math.Min(100, percent);
        }

        private void OnPropertyChanged(string propertyName)
        {
            var localEvent = PropertyChanged;
            if (localEvent != null)
            {
                localEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
