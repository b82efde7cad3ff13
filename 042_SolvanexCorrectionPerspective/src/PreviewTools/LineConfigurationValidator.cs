/*
 * Re-checks the point configuration by polling: a one-shot thread-pool timer fires, hands the
 * check to the dispatcher helper, and the check then re-arms the timer 500 ms later, so runs never
 * overlap until Dispose stops the chain.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Solvanex.Correction.Perspective.Context;
using PelveNex.Helpers;
using PelveNex.Interfaces;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    internal class LineConfigurationValidator : PointConfigurationValidatorBase
    {
        /// <summary>
        /// Delay in milliseconds from the end of one check to the start of the next.
        /// </summary>
        private const int TimerPeriod = 500;

        private readonly IDispatcherHelper dispatcherHelper;

        private Timer timer;

        public LineConfigurationValidator(IMultiPointsPerspectiveContext context)
            : this(DispatcherHelper.Instance, context)
        {
        }

        public LineConfigurationValidator(IDispatcherHelper dispatcherHelper, IMultiPointsPerspectiveContext context)
            : base(context)
        {
            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException("dispatcherHelper");
            }

            this.dispatcherHelper = dispatcherHelper;

            this.timer = new Timer(this.DispatchedTimerCallback);

            // Due time 0 with an infinite period fires a single tick at once; every later tick is
            // armed by TimerCallback.
            this.timer.Change(0, Timeout.Infinite);
        }

        public override void Dispose()
        {
            this.timer.Dispose();
            this.timer = null;
        }

        private void DispatchedTimerCallback(object state)
        {
            // The timer runs on a thread-pool thread, so the check is passed to the dispatcher
            // helper at Normal priority.
            this.dispatcherHelper.DispatchSync(this.TimerCallback, DispatcherPriority.Normal);
        }

        private void TimerCallback()
        {
            this.ValidatePointsConfiguration();

            // Reading the field once lets Dispose clear it concurrently without a null dereference
            // here, and once cleared no further tick is armed.
            var timerLocal = this.timer;
            if (timerLocal != null)
            {
                timerLocal.Change(TimerPeriod, Timeout.Infinite);
            }
        }
    }
}
