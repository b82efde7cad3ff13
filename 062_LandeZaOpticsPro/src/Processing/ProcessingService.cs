/*
 * Runs a shared batch service that turns document items into processing items, queues them, and
 * runs each one on a unit taken from a pool. Queued items are added to the observable Items list,
 * then passed to a background queue. The queue's callback, ProcessQueue, takes a unit and runs the
 * item on a thread-pool thread. When an item reaches a final status, ItemStatusChanged removes its
 * item/unit pair from itemsInProcess, releases the unit, and can raise EmptyBatchProcess once
 * nothing is pending. Init must run before Start, because StartProcessing uses the pool, and the
 * queue exists only between StartProcessing and StopProcessing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger.Aspects;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PelveNex.Threading.Providers;
using System.Windows.Threading;
using System.Windows;

namespace LandeZa.OpticsPro.Processing
{
    using Services = PelveNex.Extensibility.Services;
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    internal class ProcessingService : IProcessingService
    {
        #region Private members

        private static PelveNex.DopCor.Interfaces.IDopCorInitOptions dopCorOptions;
        /// <summary>
        /// Guards the items list, the itemsInProcess pairs and status transitions; it is also taken
        /// from status-change handlers that run on worker threads.
        /// </summary>
        private readonly object syncObject = new object();
        private readonly ObservableCollection<IProcessingItem> items = new ObservableCollection<IProcessingItem>();
        /// <summary>
        /// Pairs each running item with the unit it holds, so the unit can be handed back once the
        /// item finishes; IsProcessing is true while this is non-empty.
        /// </summary>
        private readonly SynchronizedCollection<Tuple<ProcessingItem, ProcessingUnit>> itemsInProcess = new SynchronizedCollection<Tuple<ProcessingItem, ProcessingUnit>>();
        private ProcessingServiceStatistics statistics;
        /// <summary>
        /// Adds one for each status notification in which the item's Status is Completed, and
        /// resets to zero each time a batch is found empty.
        /// </summary>
        private int batchProcessedItemsCount = 0;
        /// <summary>
        /// Non-null only between StartProcessing and StopProcessing; RemoveItemFromQueue checks for
        /// null because of this.
        /// </summary>
        private BackgroundQueue<ProcessingItem> processingQueue;
        private ProcessingUnitPool processingUnitPool;
        private ProcessingServiceStatus status;

        #endregion

        #region Ctor/ Finalize

        public ProcessingService()
        {
           // ShowClosingConfirmation turns this off while its dialog is open and then turns it
           // back on.
           EmptyBatchProcessNotificationEnabled = true;
        }

        #endregion

        #region Events

        public event StatusChangedEventHandler StatusChanged;
        public event EmptyBatchProcessQueueHandler EmptyBatchProcess;

        #endregion

        /// <summary>
        /// When false, the end-of-batch event is not raised, but the batch counter is still reset.
        /// </summary>
        internal bool EmptyBatchProcessNotificationEnabled { get; set; }

        #region Public properties

        public ProcessingServiceStatus Status
        {
            get { return this.status; }
            // Raises StatusChanged only on a real change. Start and Stop set this while holding
            // syncObject, so StatusChanged handlers run under that lock.
            private set 
            {
                if (value != this.status)
                {
                    this.status = value;
                    this.OnStatusChanged(status);
                }
            }
        }

        public ObservableCollection<IProcessingItem> Items
        {
            get { return this.items; }
        }

        public IProcessingServiceStatistics Statistics
        {
            get { return this.statistics; }
        }

        public bool IsProcessing
        {
            get
            {
                lock (this.syncObject)
                {
                    return this.itemsInProcess.Any();
                }
            }
        }

        #endregion

        #region Public methods

        public void Init()
        {
            // A second call throws, so the pool is only ever created once.
            if ( this.processingUnitPool != null)
            {
                throw new InvalidOperationException("Already initialized");
            }

            this.processingUnitPool = new ProcessingUnitPool();
        }

        public void AddItemToQueue(LandeZa.OpticsPro.Interfaces.IDopItem item, PelveNex.OutputSettings.FileOutputSettingsCollection fileOutputSettingsCollection, bool useSuffix, bool overwriteOutputFile)
        {
            // The item is already in Items with Awaiting status before it reaches the queue.
            var processingItem = this.CreateAndAddProcessingItem(item, fileOutputSettingsCollection, useSuffix, overwriteOutputFile);

            // Append item to queue
            this.processingQueue.AddWorkItem(processingItem);
        }

        private ProcessingItem CreateAndAddProcessingItem(LandeZa.OpticsPro.Interfaces.IDopItem item, PelveNex.OutputSettings.FileOutputSettingsCollection fileOutputSettingsCollection, bool useSuffix, bool overwriteOutputFile)
        {
            var processingItem = new ProcessingItem(item, fileOutputSettingsCollection) { UseSuffix = useSuffix, OverwriteOutputFile = overwriteOutputFile };
            // Only the deletion handler is attached here; the status handler is attached in
            // ProcessQueue when the item is actually picked up.
            lock (this.syncObject)
            {
                // Append item to queue
                processingItem.DopItem.ItemDeleted += this.DopItemDeleted;
                this.items.Add(processingItem);
            }

            // Awaiting counts as pending in the end-of-batch check, so a new item holds the batch
            // open until it reaches a final status.
            processingItem.SetAwaitingStatus();
            return processingItem;
        }

        private void DopItemDeleted(LandeZa.OpticsPro.Interfaces.IDopItem deletedItem)
        {
            // The lookup runs without the lock and removes only the first match; the removal is
            // dispatched asynchronously rather than run inline.
            var processingItemToRemove = this.Items.Where(i => i.DopItem == deletedItem).FirstOrDefault();
            if (processingItemToRemove != null)
                DispatcherHelper.DispatchAsync(() => this.RemoveItemFromQueue(processingItemToRemove), DispatcherPriority.Normal);
        }

        public void AddItemsToQueue(IEnumerable<Tuple<LandeZa.OpticsPro.Interfaces.IDopItem, PelveNex.OutputSettings.FileOutputSettingsCollection, bool, bool>> items)
        {
            // All items are created and set to Awaiting before any is queued, so an early finish
            // cannot find the list free of pending items and end the batch while the rest are
            // still being added.
            var processingItems = new List<ProcessingItem>();
            foreach (var item in items)
            {
                ProcessingItem processingItem = this.CreateAndAddProcessingItem(item.Item1, item.Item2, item.Item3, item.Item4);
                processingItems.Add(processingItem);
            }

            foreach (var processingItem in processingItems)
            {
                // Append item to queue
                this.processingQueue.AddWorkItem(processingItem);
            }
        }

        public void RemoveItemFromQueue(IProcessingItem item)
        {
            // Any argument that is not a ProcessingItem, including null, is rejected with
            // ArgumentNullException.
            ProcessingItem processingItem = item as ProcessingItem;
            if (processingItem == null)
            {
                throw new ArgumentNullException("item");
            }

            lock (this.syncObject)
            {
                // Only an item still in the list is cancelled, so removing the same item twice
                // does nothing the second time.
                if (this.items.Remove(processingItem))
                {
                    // Cancel item from queue
                    if (this.processingQueue != null)
                    {
                        // Cancel is skipped when the service is stopped, because the queue is null
                        // then.
                        this.processingQueue.Cancel(processingItem);
                    }

                    processingItem.SetCancelledStatus();
                    processingItem.ProcessingItemStatusChanged -= this.ItemStatusChanged;
                    processingItem.DopItem.ItemDeleted -= this.DopItemDeleted;
                }
            }
        }

        public bool ProcessItem(LandeZa.OpticsPro.Interfaces.IDopItem item, PelveNex.OutputSettings.FileOutputSettingsCollection outputSettingsCollection)
        {
            // Runs one item synchronously on its own unit, outside the pool and the queue. The
            // port is derived from the current process id. The item is never added to Items.
            var port = ProcessingUnitPool.GetAvailablePort((ushort)Process.GetCurrentProcess().Id);
            var initOptions = ProcessingUnitPool.GetDopCorInitOptions();
            var unit = new ProcessingUnit(port, initOptions);
            if (unit.Start())
            {
                var result = false;
                ProcessingItem itemToProcess = null;
                try
                {
                    itemToProcess = new ProcessingItem(item, outputSettingsCollection);
                    itemToProcess.SetAwaitingStatus();
                    Log.Helper.Processing().Info(string.Format("Starting processing: {0}", item.Name));
                    result = itemToProcess.Process(unit);
                    Log.Helper.Processing().Info(string.Format("Finished processing: {0}", item.Name));

                    // The finally block still stops the unit after this return.
                    return result;
                }
                catch (Exception ex)
                {
                    if (itemToProcess != null)
                    {
                        itemToProcess.SetErrorStatus();
                    }

                    Log.Helper.Processing().Error(ex, "Error in ProcessingService.ProcessItem");
                    // Both an exception and a unit that fails to start give false, so callers
                    // cannot tell the two apart from the result.
                    return false;
                }
                finally
                {
                    unit.Stop();
                }
            }

            Log.Helper.Processing().Error("Unable to start ProcessingUnit in ProcessItem()");
            return false;
        }

        public void Clear()
        {
            lock (this.syncObject)
            {
                // Each item gets the nothing status and the list is emptied. Unlike
                // RemoveItemFromQueue, this does not call Cancel on the queue or detach the event
                // handlers.
                foreach (ProcessingItem item in this.items)
                {
                    item.SetNothingStatus();
                }

                this.items.Clear();
            }
        }

        public void Start()
        {
            lock (this.syncObject)
            {
                // Acts only from Stopped. StartProcessing then moves the status to Started; the
                // lock can be taken again there because Monitor locks are re-entrant.
                if (this.Status == ProcessingServiceStatus.Stopped)
                {
                    this.Status = ProcessingServiceStatus.Starting;
                    StartProcessing();
                }
            }
        }

        public void Stop()
        {
            lock (this.syncObject)
            {
                // Acts only from Started; StopProcessing sets Stopped when it is done.
                if (this.Status == ProcessingServiceStatus.Started)
                {
                    this.Status = ProcessingServiceStatus.Stopping;
                    this.StopProcessing();
                }
            }
        }

        public bool CanCloseService()
        {
            // Asks the user only while the service is Started and an item is in process. A refusal
            // returns false and leaves processing running; otherwise the service is stopped and
            // true is returned.
            if (Status == ProcessingServiceStatus.Started && IsProcessing)
            {
                Log.Helper.OpticsPro().Trace("Can close Processing Service");
                // Checked again because the in-process set can empty between the IsProcessing test
                // and this point.
                if(itemsInProcess.Any())
                {
                    foreach (var item in itemsInProcess)
                    {
                        Log.Helper.OpticsPro().Trace("\tItem {0} is int state {1}", item.Item1.Name, item.Item1.Status);
                    }
                }
                else
                {
                    Log.Helper.OpticsPro().Trace("\tNo item in process");
                }

                if (!ShowClosingConfirmation())
                {
                    return false;
                }
            }

            this.Stop();
            return true;
        }

        public void CloseService()
        {
            this.Stop();
        }

        public void InitService()
        {
            this.statistics = new ProcessingServiceStatistics(this);
        }

        #endregion

        #region private methods

        [LogTiming]
        private static void ProcessQueue(IWorkItem<ProcessingItem> workItem)
        {
            Log.Helper.Processing().Info("Processing thread started");
            // This callback is static, so it finds the shared service through the locator and
            // casts it to the concrete class to reach its private pool and collections.
            var service = (ProcessingService)Services.Helper.ServiceLocator().GetModule<IProcessingService>(null);

            // Get the first available item
            var itemToProcess = workItem.Item;
            // If no unit is returned, the method exits and the item keeps its current status.
            var unit = service.processingUnitPool.GetUnit(itemToProcess);
            if (unit == null)
            {
                return;
            }

            // A cancelled work item or a service that is no longer Started still took a unit
            // above, and that unit is returned to the pool here.
            if (!workItem.IsCancelled && service.Status == ProcessingServiceStatus.Started)
            {
                // The handler is attached before the item is registered and started, so its final
                // status reaches ItemStatusChanged, which releases the unit.
                itemToProcess.ProcessingItemStatusChanged += service.ItemStatusChanged;
                lock (service.syncObject)
                {
                    service.itemsInProcess.Add(new Tuple<ProcessingItem, ProcessingUnit>(itemToProcess, unit));
                }

                // Processing runs on a thread-pool thread, so this queue callback returns at once.
                ThreadPool.QueueUserWorkItem(item =>
                {
                    try
                    {
                        itemToProcess.Process(unit);
                    }
                    catch (Exception ex)
                    {
                        Log.Helper.Processing().Error(ex, "ProcessQueue worker failed");
                        // Setting Error goes through ItemStatusChanged, which releases the unit
                        // with the stop flag set.
                        itemToProcess.SetErrorStatus();
                    }
                });
            }
            else
            {
                // A unit taken for a cancelled item, or after the service left Started, goes back
                // without being stopped, and the item is never registered.
                service.processingUnitPool.ReleaseUnit(unit, false, itemToProcess);
            }
        }

        private bool ShowClosingConfirmation()
        {
            // A batch that ends while the dialog is open raises no event; No is the default
            // button.
            this.EmptyBatchProcessNotificationEnabled = false;
            var res = PelveNex.UI.LandeZaMessageBox.Show(LandeZa.OpticsPro.Properties.Resources.ConfirmQuitIfBatchRunning, MainWindowServiceExtension.MainWindow(PelveNex.Extensibility.Services.Helper).Title,
                PelveNex.UI.LandeZaMessageBoxButton.YesNo, PelveNex.UI.LandeZaMessageBoxImage.Warning, PelveNex.UI.LandeZaMessageBoxResult.No);
            this.EmptyBatchProcessNotificationEnabled = true;

            return res == PelveNex.UI.LandeZaMessageBoxResult.Yes;
        }

        private void StartProcessing()
        {
            // A queue that already exists is kept. Otherwise the units are initialised and Started
            // is set before the queue is built, so the first ProcessQueue call sees Started.
            if (this.processingQueue == null)
            {
            
                this.processingUnitPool.InitAllUnits();
                lock (this.syncObject)
                {
                    this.Status = ProcessingServiceStatus.Started;
                }

                // creation of background processing queue
                this.processingQueue = new BackgroundQueue<ProcessingItem>(ProcessQueue, new ThreadPoolThreadProvider(), 1);
            }

            Log.Helper.Processing().Info("processing Starting");
        }

        private void StopProcessing()
        {
            // Nulling the queue lets RemoveItemFromQueue skip Cancel. The units are destroyed
            // before Stopped is announced.
            this.processingQueue.Dispose();
            this.processingQueue = null;
            this.processingUnitPool.DestroyAllUnits();

            this.Status = ProcessingServiceStatus.Stopped;
            Log.Helper.Processing().Info("Processing thread stopped");
        }

        //This method is launched by event ProcessingItemStatusChanged
        private void ItemStatusChanged(IProcessingItem item, ProcessingItemStatus itemStatus)
        {
            // Only final statuses release resources. The handler is detached first, so any later
            // change on this item is ignored.
            if (itemStatus == ProcessingItemStatus.Error || itemStatus == ProcessingItemStatus.Cancelled || itemStatus == ProcessingItemStatus.Completed)
            {
                item.ProcessingItemStatusChanged -= this.ItemStatusChanged;
                Tuple<ProcessingItem, ProcessingUnit> itemInProcessResult;

                //For item in process we have to release it
                //We have to take it off from collection for release its ProcessingUnit
                lock (this.syncObject)
                {
                    // The pair is removed under the lock, but the unit is released outside it, so
                    // the pool call does not hold syncObject.
                    itemInProcessResult = this.itemsInProcess.FirstOrDefault(t => t.Item1 == item);
                    if (itemInProcessResult != null)
                    {
                        this.itemsInProcess.Remove(itemInProcessResult);
                    }
                }

                // An Error status asks the pool to stop the unit rather than reuse it as it is.
                bool needToStop = itemStatus == ProcessingItemStatus.Error;
                if (itemInProcessResult != null)
                {
                    this.processingUnitPool.ReleaseUnit(itemInProcessResult.Item2, needToStop, itemInProcessResult.Item1);
                }
            }

            try
            {
                //Check if we need to notify the end of batch process
                bool triggerEvent = false;
                lock (this.syncObject)
                {
                    // The batch ends when no item is NotProcessed or Awaiting. For example, if
                    // three queued items each raise one final notification, two as Completed and
                    // one as Error, the last one finds nothing pending, the counter is 2, the
                    // event receives 2, and the counter resets to 0.
                    if (!items.Any(i => i.Status == ProcessingItemStatus.NotProcessed || i.Status == ProcessingItemStatus.Awaiting))
                    {
                        triggerEvent = true;
                    }
                }


                // This reads the item's current Status rather than the itemStatus argument, and it
                // also runs for non-final notifications.
                this.batchProcessedItemsCount += item.Status == ProcessingItemStatus.Completed ? 1 : 0;

                if (triggerEvent)
                {
                    if (EmptyBatchProcessNotificationEnabled && EmptyBatchProcess != null)
                    {
                        EmptyBatchProcess(((uint)batchProcessedItemsCount));
                    }

                    batchProcessedItemsCount = 0;
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Processing().Error(ex, "ItemStatusChanged failed");
            }
        }

        private void OnStatusChanged(ProcessingServiceStatus processingStatus)
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot leave a null delegate.
            StatusChangedEventHandler statusChangedEventHandler = this.StatusChanged;
            if (statusChangedEventHandler != null)
            {
                statusChangedEventHandler(this, processingStatus);
            }
        }
        #endregion
    }
}
