/*
 * Move operation group that, after a successful move, updates the file database so each moved
 * file's entry points at its new path.
 */
using System.Windows.Threading;
using PelveNex.Helpers;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO.Operations
{
    public class OpticsProOperationGroupMove : OperationGroupMove
    {
        private readonly Interfaces.IDopFileSourceHandler fileSourceHandler;

        public OpticsProOperationGroupMove(IOperationProvider provider, Interfaces.IDopFileSourceHandler fileSourceHandler)
            : base(provider)
        {
            this.fileSourceHandler = fileSourceHandler;
        }

        protected override void OperationGroupSucceeded()
        {
            base.OperationGroupSucceeded();

            // Every operation in the group is updated, sidecar files included, and only when the
            // whole group succeeded.
            foreach (var operation in Operations)
                UpdateFilesDatabaseEntries(operation);
        }

        private void UpdateFilesDatabaseEntries(Operation operation)
        {
            // Update database
            fileSourceHandler.UpdateSourceEntries(operation.SourceFilepath, operation.DestinationFilepath);
        }
    }
}
