/*
 * Sends a value named eventName each time the decorated method is entered. The value is
 * args.Instance, the object the method runs on, which is null for a static method. The method's
 * arguments and return value are not sent.
 */
using System;
using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Aspects;

namespace Solvanex.Analytics.Attributes
{
    [Serializable]
    public class TrackValueAttribute : OnMethodBoundaryAspect
    {
        private readonly string eventName;

        private static readonly Lazy<IAnalyticsService> AnalyticsService = new Lazy<IAnalyticsService>(() => PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAnalyticsService>());

        public TrackValueAttribute(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentNullException("eventName");
            }

            this.eventName = eventName;
        }

        public override void OnEntry(MethodExecutionArgs args)
        {
            base.OnEntry(args);

            AnalyticsService.Value.TrackValue(eventName, args.Instance);
        }
    }
}
