/*
 * Hands out thumbnails through builder modules and schedules thumbnail work on two prioritized
 * background queues. The refresh queue runs two below-normal threads and calls
 * NotifyThumbnailRefreshRequested on each item. The lowest-priority queue is sized from the
 * settings and calls NotifyCorrectedThumbnailRequested with the work item's cancellation token.
 * InitService must run before GetThumbnail can find any builder, and CloseService disposes both
 * queues once.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PostSharp.Extensibility;
using PostSharp.Patterns.Model;

namespace LandeZa.OpticsPro.Thumbnail
{
    [ServiceInitOrder(2000U)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [HasInheritedAttribute]
    [NotifyPropertyChanged]
    internal class ThumbnailService : IThumbnailService
    {
        /// <summary>
        /// Thread count of the refresh queue; the low-priority queue takes its count from the
        /// settings instead.
        /// </summary>
        private const int StandardPriorityThreadCount = 2;

        /// <summary>
        /// Filled in InitService from the located modules; GetThumbnail returns null until then.
        /// </summary>
        private readonly List<IThumbnailBuilder> thumbnailBuilders = new List<IThumbnailBuilder>();

        private readonly IPrioritizedBackgroundQueue<IThumbnail> queue
            = new PrioritizedBackgroundQueue<IThumbnail>(RefreshThumbnailRequested,
                new StandardThreadProvider(ThreadPriority.BelowNormal, 5000u), StandardPriorityThreadCount, false);

        private readonly IPrioritizedBackgroundQueue<IThumbnail> lowPriorityQueue
            = new PrioritizedBackgroundQueue<IThumbnail>(CorrectedThumbnailRequested,
                new StandardThreadProvider(ThreadPriority.Lowest, 5000u), Settings.Default.ThumbnailLowPriorityThreadCount, false);

        private bool isDisposed;

        private static void RefreshThumbnailRequested(IWorkItem<IThumbnail> workItem)
        {
            workItem.Item.NotifyThumbnailRefreshRequested();
        }

        private static void CorrectedThumbnailRequested(IWorkItem<IThumbnail> workItem)
        {
            workItem.Item.NotifyCorrectedThumbnailRequested(workItem.CancellationToken);
        }

        public IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject)
        {
            if (hasThumbnailObject == null)
            {
                return null;
            }

            var type = hasThumbnailObject.GetType();
            // Uses the first builder whose type equals the object's runtime type or is one of its
            // base classes, so list order decides between several matches. An interface given as
            // CompatibilityType never matches a subtype, because IsSubclassOf ignores interfaces.
            var thumbnailBuilder = thumbnailBuilders.Find(builder => type == builder.CompatibilityType || type.IsSubclassOf(builder.CompatibilityType));

            return thumbnailBuilder == null ? null : thumbnailBuilder.GetThumbnail(hasThumbnailObject);
        }

        public void CancelThumbnail(IThumbnail thumbnail)
        {
            // The thumbnail may be waiting in either queue, so both are asked to cancel it.
            queue.Cancel(thumbnail);
            lowPriorityQueue.Cancel(thumbnail);
        }

        public void RequestThumbnailRefresh(IThumbnail thumbnail)
        {
            if (thumbnail != null)
            {
                // The thumbnail's Priority is cast to the queue priority, and the item is added
                // without cancelling any earlier request in this queue.
                queue.AddWorkItem(thumbnail, (int)thumbnail.Priority);
            }
        }

        public void RequestCorrectedThumbnail(IThumbnail thumbnail)
        {
            if (thumbnail != null)
            {
                // Any request already queued here for this thumbnail is cancelled before the new
                // one is added with the current priority.
                lowPriorityQueue.Cancel(thumbnail);
                lowPriorityQueue.AddWorkItem(thumbnail, (int)thumbnail.Priority);
            }
        }

        #region IService methods

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // The guard keeps a second CloseService from disposing the queues again.
            if (isDisposed)
            {
                return;
            }

            Log.Helper.Threading().Trace("Disposing {0} - {1} job in process - {2} awaiting", queue.QueueName, queue.JobsInProcess, queue.JobsInProcessOrAwaiting);
            queue.Dispose();
            Log.Helper.Threading().Trace("Disposed.");

            Log.Helper.Threading().Trace("Disposing {0} - {1} job in process - {2} awaiting", lowPriorityQueue.QueueName, lowPriorityQueue.JobsInProcess, lowPriorityQueue.JobsInProcessOrAwaiting);
            lowPriorityQueue.Dispose();
            Log.Helper.Threading().Trace("Disposed.");

            isDisposed = true;
        }

        public void InitService()
        {
            thumbnailBuilders.AddRange(PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<IThumbnailBuilder>());

            // These names appear in the trace messages that CloseService writes while disposing.
            queue.QueueName = "RefreshThumbnailQueue";
            lowPriorityQueue.QueueName = "CorrectedThumbnailQueue";
        }

        #endregion
    }
}
