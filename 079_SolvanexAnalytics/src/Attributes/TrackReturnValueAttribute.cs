/*
 * Sends the decorated method's return value under metricName when the call exits. OnException
 * marks a failed call in that call's MethodExecutionTag. OnExit then skips the value for a failed
 * call unless TackValueOnException is set.
 */
using System;
using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Aspects;

namespace Solvanex.Analytics.Attributes
{

    [Serializable]
    public class TrackReturnValueAttribute : OnMethodBoundaryAspect
    {
        private readonly string metricName;

        private static readonly Lazy<IAnalyticsService> AnalyticsService = new Lazy<IAnalyticsService>(() => PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAnalyticsService>());

        public TrackReturnValueAttribute(string metricName)
        {
            if (string.IsNullOrEmpty(metricName))
            {
                throw new ArgumentNullException("metricName");
            }
            this.metricName = metricName;

            // By default a call that threw reports nothing.
            TackValueOnException = false;
        }

        public bool TackValueOnException { get; set; }

        public override void OnException(MethodExecutionArgs args)
        {
            base.OnException(args);
            // Kept in the per-call MethodExecutionTag, so the flag covers just one call.
            args.MethodExecutionTag = true;
        }

        public override void OnExit(MethodExecutionArgs args)
        {
            base.OnExit(args);

            // A normal return leaves the tag null, so Equals is false and the value is tracked. A
            // call that threw tracks only when the flag is true.
            if (!Equals(args.MethodExecutionTag, true) || TackValueOnException)
            {
                AnalyticsService.Value.TrackValue(metricName, args.ReturnValue);
            }
        }
    }
}
