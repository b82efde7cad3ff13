using System;
using System.ComponentModel.Composition;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using PelveNex.Threading;

namespace LandeZa.OpticsPro.DataModels
{
    /// <summary>
    /// Checks on background threads that the requested sources are still there
    /// (<see cref="IDopSource.CheckAvailability"/>, which raises AvailabilityChanged when the answer
    /// changes): a file on an unplugged drive or a lost share can take seconds to answer, so
    /// callers such as the thumbnails only queue the request. Requests for one source are counted:
    /// its check runs once, and is dropped only when every request has been cancelled. Closing the
    /// service (it closes before the thumbnails' service that feeds it) stops the workers.
    /// </summary>
    [ServiceInitOrder(1900U)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ItemSourceCheckingService : IItemSourceCheckingService
    {
        private const uint CheckingThreadCount = 2;

        private readonly IPrioritizedBackgroundQueue<IDopSource> queue
            = new PrioritizedBackgroundQueue<IDopSource>(CheckSource,
                new StandardThreadProvider(ThreadPriority.BelowNormal, 5000u), CheckingThreadCount);

        private bool isDisposed;

        private static void CheckSource(IWorkItem<IDopSource> workItem)
        {
            try
            {
                workItem.Item.CheckAvailability();
            }
            catch (Exception ex)
            {
                // The source keeps its last availability.
                Log.Helper.DataModels().Warn(ex, () => "Unable to check the availability of " + workItem.Item.Name);
            }
        }

        public void RequestSourceAvailabilityCheck(IDopSource source)
        {
            if (source != null)
            {
                queue.AddWorkItem(source);
            }
        }

        public void CancelSourceAvailabilityCheck(IDopSource source)
        {
            if (source != null)
            {
                queue.Cancel(source);
            }
        }

        #region IService methods

        public void InitService()
        {
            queue.QueueName = "SourceAvailabilityQueue";
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            if (isDisposed)
            {
                return;
            }

            queue.Dispose();
            isDisposed = true;
        }

        #endregion
    }
}
