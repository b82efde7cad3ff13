/*
 * Delete operation group that, once its files are deleted successfully, removes the image source's
 * entries from the file database through the source handler.
 */
using System.Windows.Threading;
using LandeZa.OpticsPro.Properties;
using PelveNex.Helpers;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO.Operations
{
    public class OpticsProOperationGroupDelete : OperationGroupDelete
    {
        private readonly Interfaces.IDopFileSource source;
        private readonly Interfaces.IDopFileSourceHandler fileSourceHandler;
        public OpticsProOperationGroupDelete(Interfaces.IDopFileSource source, IOperationProvider provider, DeleteMode mode, Interfaces.IDopFileSourceHandler fileSourceHandler)
            : base(provider, mode)
        {
            this.fileSourceHandler = fileSourceHandler;
            this.source = source;
        }

        protected override void OperationGroupSucceeded()
        {
            base.OperationGroupSucceeded();

            // Runs only after a successful group, so database entries remain when a delete fails.
            // The removal is dispatched synchronously at Normal priority and finishes before this
            // method returns.
            DispatcherHelper.Instance.DispatchSync(DeleteFilesDatabaseEntries, DispatcherPriority.Normal);
        }

        private void DeleteFilesDatabaseEntries()
        {
            fileSourceHandler.DeleteSourceEntries(source, true);
        }
    }
}
