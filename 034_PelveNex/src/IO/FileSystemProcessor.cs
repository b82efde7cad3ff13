using System;
using System.Collections.Generic;
using System.Linq;

namespace PelveNex.IO
{
    /// <summary>
    /// Runs operation groups one after the other on a background thread. InitAsync gives the
    /// object that starts, follows and cancels the run.
    /// </summary>
    public class FileSystemProcessor
    {
        private readonly List<OperationGroupBase> operationGroups;
        private FileSystemProcessorAsyncData asyncData;

        public FileSystemProcessor(OperationGroupBase operationGroup)
            : this(new[] { operationGroup })
        {
        }

        public FileSystemProcessor(IEnumerable<OperationGroupBase> operationGroups)
        {
            if (operationGroups == null)
            {
                throw new ArgumentNullException("operationGroups");
            }
            this.operationGroups = operationGroups.ToList();
            if (this.operationGroups.Any(group => group == null))
            {
                throw new ArgumentNullException("operationGroups");
            }
        }

        /// <summary>
        /// Raised once every group ran (or the run was cancelled), after the async data's own event.
        /// </summary>
        public event Action<FileSystemProcessorAsyncData> ProcessCompleted;

        /// <summary>
        /// Prepares the run without starting it. Null when there is no group to run or the
        /// processor was already initialized.
        /// </summary>
        public FileSystemProcessorAsyncData InitAsync()
        {
            if (asyncData != null || operationGroups.Count == 0)
            {
                return null;
            }
            asyncData = new FileSystemProcessorAsyncData(operationGroups);
            asyncData.ProcessCompleted += OnProcessCompleted;
            return asyncData;
        }

        private void OnProcessCompleted(FileSystemProcessorAsyncData data)
        {
            data.ProcessCompleted -= OnProcessCompleted;
            var localEvent = ProcessCompleted;
            if (localEvent != null)
            {
                localEvent(data);
            }
        }
    }
}
