/*
 * Loads asynchronous lists in the background on a BackgroundQueue backed by thread-pool threads,
 * marking each list Loading before and Loaded after its LoadItems call. While a list is queued,
 * the service listens to that list's status changes and re-raises them through its own
 * LoadingStatusChanged event. The listener is removed when the queue reports the item finished.
 * Loading errors are logged and turn the list's status to Error, and CloseService cancels
 * everything still pending.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Threading;

namespace LandeZa.OpticsPro.Services
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    [PostSharp.Patterns.Model.INotifyPropertyChangedAttribute]
    public class ListBackgroundLoadingService : IService
    {
        private readonly BackgroundQueue<IAsynchronousLoadingList> asyncDopListQueue;

        internal ListBackgroundLoadingService()
        {
            // The queue calls LoadDopList for each item; both queue events are hooked here, before
            // any item can be added, so no finish or failure goes unseen.
            this.asyncDopListQueue = new BackgroundQueue<IAsynchronousLoadingList>(LoadDopList, new ThreadPoolThreadProvider(), 2, true);
            this.asyncDopListQueue.WorkItemFinished += this.WorkItemFinished;
            this.asyncDopListQueue.WorkItemThrewException += this.WorkItemException;
        }

        public event LoadingStatusChangedEventHandler LoadingStatusChanged;

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            this.asyncDopListQueue.CancelAll();
        }

        public void InitService()
        {
        }

        public void RequestBackgroundLoading(IAsynchronousLoadingList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // Subscribing before enqueuing ensures the Loading status set by the worker thread is
            // already forwarded to this service's listeners.
            list.LoadingStatusChanged += new LoadingStatusChangedEventHandler(this.ListOnLoadingStatusChanged);
            this.asyncDopListQueue.AddWorkItem(list);
        }

        public void CancelBackgroundLoading(IAsynchronousLoadingList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // Only the queue entry is cancelled; the status handler added in
            // RequestBackgroundLoading stays attached until WorkItemFinished removes it.
            this.asyncDopListQueue.Cancel(list);
        }

        private static void LoadDopList(IWorkItem<IAsynchronousLoadingList> workItem)
        {
            workItem.Item.LoadingStatus = ListLoadingStatus.Loading;
            // The token lets CancelBackgroundLoading or CloseService stop the load; an exception
            // here skips the Loaded assignment below.
            workItem.Item.LoadItems(workItem.CancellationToken);
            workItem.Item.LoadingStatus = ListLoadingStatus.Loaded;
        }

        private void ListOnLoadingStatusChanged(IAsynchronousLoadingList list)
        {
            this.RaiseLoadStatusChanged(list);
        }

        private void RaiseLoadStatusChanged(IAsynchronousLoadingList list)
        {
            LoadingStatusChangedEventHandler eventHandler = this.LoadingStatusChanged;
            if (eventHandler != null)
            {
                eventHandler(list);
            }
        }

        private void WorkItemFinished(object sender, IAsynchronousLoadingList list)
        {
            // A new delegate still unsubscribes correctly, because delegate removal matches on
            // target and method, not on instance.
            list.LoadingStatusChanged -= new LoadingStatusChangedEventHandler(this.ListOnLoadingStatusChanged);
        }

        private void WorkItemException(object sender, IAsynchronousLoadingList list, Exception ex)
        {
            Log.Helper.OpticsPro().Warn(ex, "Error while loading list");
            list.LoadingStatus = ListLoadingStatus.Error;
        }
    }
}
