namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using System;
    using System.Collections.Generic;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Defines the status of a processing service.
    /// </summary>
    public enum ProcessingServiceStatus
    {
        /// <summary>
        /// Processing service is stopped.
        /// </summary>
        Stopped,

        /// <summary>
        /// Processing service is starting.
        /// </summary>
        Starting,

        /// <summary>
        /// Processing service is started.
        /// </summary>
        Started,

        /// <summary>
        /// Processing service is stopping.
        /// </summary>
        Stopping
    }

    /// <summary>
    /// Defines the status of the processing item.
    /// </summary>
    public enum ProcessingItemStatus
    {
        /// <summary>
        /// Processing item has no status.
        /// </summary>
        Nothing, 

        /// <summary>
        /// Processing item is waiting to be processed.
        /// </summary>
        Awaiting, 

        /// <summary>
        /// Processing item is being processed.
        /// </summary>
        InProcess, 

        /// <summary>
        /// Processing item has been processed. 
        /// </summary>
        Processed, 

        /// <summary>
        /// An error occurs while processing the item.
        /// </summary>
        Error, 

        /// <summary>
        /// Processing item has been cancelled.
        /// </summary>
        Cancelled
    }

    /// <summary>
    /// Describes the different cases when ProcessingListChanged is raised.
    /// </summary>
    public enum ListChangedAction
    {
        /// <summary>
        /// Processing item(s) have been added to queue.
        /// </summary>
        Added,

        /// <summary>
        /// Processing item(s) have been removed from queue.
        /// </summary>
        Removed,

        /// <summary>
        /// Queue has been cleared.
        /// </summary>
        Cleared
    }

    /// <summary>
    /// Notifies the status of the processing has changed.
    /// </summary>
    /// <param name="service">
    /// The sender.
    /// </param>
    /// <param name="status">
    /// The new status of the processing service.
    /// </param>
    public delegate void StatusChangedEventHandler(IProcessingService service, ProcessingServiceStatus status);

    /// <summary>
    /// Delegate when an item in processing list changes
    /// </summary>
    /// <param name="sender">
    /// The processing item which changed.
    /// </param>
    public delegate void ProcessingItemChangedEventHandler(IProcessingItem sender);

    /// <summary>
    /// Delegate for status changed
    /// </summary>
    /// <param name="sender">Processing item which raised it</param>
    /// <param name="status">new status</param>
    public delegate void ProcessingItemStatusChangedEventHandler(IProcessingItem sender, ProcessingItemStatus status);

    /// <summary>
    /// Notifies the list of items to be processed has changed.
    /// </summary>
    /// <param name="action">
    /// Describes the changes that have been made to the list.
    /// </param>
    /// <param name="processingItem">
    /// The processing item(s) that have been added, removed or updated.
    /// </param>
    public delegate void ProcessingListChangedHandler(ListChangedAction action, IEnumerable<IProcessingItem> processingItem);

    /// <summary>
    /// Notifies the batch has been done
    /// </summary>
    public delegate void BatchProcessesHandler();

    /// <summary>
    /// Defines the interface of a processing service.
    /// </summary>
    [ExportModuleType]
    public interface IProcessingService : IService
    {
        /// <summary>
        /// Occurs when the status of the processing service changes.
        /// </summary>
        event StatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Occurs when the batch is done
        /// </summary>
        event BatchProcessesHandler BatchProcessed;

        /// <summary>
        /// Occurs when list of items to be processed has changed.
        /// </summary>
        event ProcessingListChangedHandler ProcessingListChanged;

        /// <summary>
        /// Gets the status of the processing service.
        /// </summary>
        ProcessingServiceStatus Status
        {
            // Follows Stopped, Starting, Started, Stopping; StatusChanged reports every
            // transition.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this <c>IProcessingService</c> is processing.
        /// </summary>
        bool IsProcessing
        {
            // Can differ from Status: a started service with an empty queue is not processing.
            get;
        }

        /// <summary>
        /// Gets a list of processing item of the processing list
        /// </summary>
        /// <typeparam name="TProcessingItem">The type of the processing items.</typeparam>
        /// <returns>The processing items of the specified type.</returns>
        IEnumerable<TProcessingItem> GetItems<TProcessingItem>() where TProcessingItem : IProcessingItem;

        /// <summary>
        /// Init the thread
        /// </summary>
        void Init();

        /// <summary>
        /// Add an item to the queue of items to process.
        /// </summary>
        /// <param name="processingItem">
        /// The item to be processed.
        /// </param>
        /// <param name="priority">
        /// Priority of the processing
        /// </param>
        void AddItemToQueue(INotifiableProcessingItem processingItem, ProcessingServicePriority priority = ProcessingServicePriority.Normal);

        /// <summary>
        /// Add multiple items in the processing queue and raise event.
        /// </summary>
        /// <param name="processingItems">
        /// The items to be processed.
        /// </param>
        /// <param name="priority">
        /// Priority of the processing
        /// </param>
        void AddItemsToQueue(IEnumerable<INotifiableProcessingItem> processingItems, ProcessingServicePriority priority = ProcessingServicePriority.Normal);

        /// <summary>
        /// Starts an asynchronous task which removes the processing item
        /// from the processing service.
        /// </summary>
        /// <param name="processingItem">
        /// The processing item to be removed.
        /// </param>
        void RemoveItemFromQueueAsync(IProcessingItem processingItem);

        /// <summary>
        /// Removes the processing item from the processing service.
        /// </summary>
        /// <param name="processingItem">
        /// The processing item to be removed.
        /// </param>
        void RemoveItemFromQueue(IProcessingItem processingItem);

        /// <summary>
        /// Removes the processing items from the processing service.
        /// </summary>
        /// <param name="processingItems">
        /// The processing items to be removed.
        /// </param>
        void RemoveItemsFromQueue(IEnumerable<IProcessingItem> processingItems);

        /// <summary>
        /// Process an item and wait for callback through event
        /// </summary>
        /// <param name="processingItem">
        /// Item to process.
        /// </param>
        bool ProcessItem(INotifiableProcessingItem processingItem);

        /// <summary>
        /// Clear the items to be processed.
        /// </summary>
        void Clear();
    }
}
