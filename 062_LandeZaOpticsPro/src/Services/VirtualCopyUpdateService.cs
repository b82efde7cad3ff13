/*
 * Refreshes the virtual copies of film-strip item view models on a background queue with a
 * single-worker setting and a normal-priority standard thread provider. InitService creates the
 * queue, so it must run before RequestUpdate or CancelUpdate. CloseService disposes it.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensibility.Attributes;
using PelveNex.Threading;

namespace LandeZa.OpticsPro.Services
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(PelveNex.Extensibility.IService))]
    [PostSharp.Patterns.Model.INotifyPropertyChangedAttribute]
    public class VirtualCopyUpdateService : PelveNex.Extensibility.IService
    {
        private BackgroundQueue<DopItemViewModel> virtualCopyUpdateQueue;

        public void InitService()
        {
            this.virtualCopyUpdateQueue = new BackgroundQueue<DopItemViewModel>(this.UpdateDopItemVirtualCopy, new StandardThreadProvider(System.Threading.ThreadPriority.Normal, 200), 1, true);
        }

        public void RequestUpdate(DopItemViewModel viewModel)
        {
            this.virtualCopyUpdateQueue.AddWorkItem(viewModel);
        }

        public void CancelUpdate(DopItemViewModel viewModel)
        {
            // Cancellation is matched by the view model instance that was passed to RequestUpdate.
            this.virtualCopyUpdateQueue.Cancel(viewModel);
        }
 
        private void UpdateDopItemVirtualCopy(IWorkItem<DopItemViewModel> workItem)
        {
            // Runs on the queue's thread, not the caller's, so UpdateVirtualCopies executes off
            // the requesting thread.
            workItem.Item.UpdateVirtualCopies();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // After disposal the queue is not recreated unless InitService runs again.
            this.virtualCopyUpdateQueue.Dispose();
        }
    }
}
