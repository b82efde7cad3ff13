/*
 * Polling variant of the point validator. A one-shot timer fires right after construction, runs
 * validation on the UI thread through the dispatcher helper, then re-arms itself for another 500
 * ms. Disposing stops the timer and clears the field, which ends the re-arming loop.
 */
using PelveNex.Helpers;
using PelveNex.Interfaces;
using Solvanex.Correction.Perspective.Context;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    using System.Threading;
    using System.Windows.Threading;

    internal class PerspectiveLineConfigurationValidator : PerspectivePointConfigurationValidator
    {
        /// <summary>
        /// Delay in milliseconds between the end of one check and the start of the next.
        /// </summary>
        private const int TimerPeriod = 500;
        private readonly IDispatcherHelper dispatcherHelper;
        private Timer timer;

        public PerspectiveLineConfigurationValidator(IMultiPointsPerspectiveContext context)
            : this(DispatcherHelper.Instance, context)
        {
        }

        public PerspectiveLineConfigurationValidator([NotNull] IDispatcherHelper dispatcherHelper, IMultiPointsPerspectiveContext context)
            : base(context)
        {
            this.dispatcherHelper = dispatcherHelper;
            timer = new Timer(DispatchedTimerCallback);
            // Due time 0 with an infinite period makes a single immediate shot. Each callback
            // schedules the next one only after validation ends, so checks never overlap.
            timer.Change(0, Timeout.Infinite);
        }

        public override void Dispose()
        {
            base.Dispose();
            timer.Dispose();
            timer = null;
        }

        private void DispatchedTimerCallback(object state)
        {
            // Timer callbacks run on a pool thread. DispatchSync moves validation onto the UI
            // thread and blocks the pool thread until it ends.
            dispatcherHelper.DispatchSync(TimerCallback, DispatcherPriority.Normal);
        }

        private void TimerCallback()
        {
            ValidatePointsConfiguration();
            // The field is read once into a local because Dispose may set it to null, and a null
            // timer means no further check is scheduled.
            Timer currentTimer = timer;
            if (currentTimer != null)
            {
                currentTimer.Change(TimerPeriod, Timeout.Infinite);
            }
        }
    }
}
