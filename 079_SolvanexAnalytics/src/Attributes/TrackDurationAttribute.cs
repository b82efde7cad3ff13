/*
 * Times each call of the decorated method through the analytics service. OnEntry obtains a
 * stopwatch and keeps it in the call's MethodExecutionTag, so recursive or concurrent calls each
 * keep their own. OnExit disposes it. When the method throws, OnException first cancels it unless
 * TrackDurationOnException is set.
 */
using System;
using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Aspects;

namespace Solvanex.Analytics.Attributes
{

    [Serializable]
    public class TrackDurationAttribute : OnMethodBoundaryAspect
    {
        private readonly string metricName;

        /// <summary>
        /// Resolved through the service locator on first use and then shared by every use of this
        /// attribute class.
        /// </summary>
        private static readonly Lazy<IAnalyticsService> AnalyticsService = new Lazy<IAnalyticsService>(() => PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAnalyticsService>());

        public TrackDurationAttribute(string metricName)
        {
            if (string.IsNullOrEmpty(metricName))
            {
                throw new ArgumentNullException("metricName");
            }
            this.metricName = metricName;
            TrackDurationOnException = false;
        }

        public bool TrackDurationOnException { get; set; }

        public override void OnEntry(MethodExecutionArgs args)
        {
            base.OnEntry(args);
            args.MethodExecutionTag = AnalyticsService.Value.TrackDuration(metricName);
        }

        public override void OnException(MethodExecutionArgs args)
        {
            base.OnException(args);
            // Cancel comes before OnExit, which still disposes the same stopwatch.
            if (!TrackDurationOnException)
            {
                ((IAnalyticsStopWatch)args.MethodExecutionTag).Cancel();
            }
        }

        public override void OnExit(MethodExecutionArgs args)
        {
            base.OnExit(args);
            ((IAnalyticsStopWatch)args.MethodExecutionTag).Dispose();
        }
    }
}
