/*
 * Records one event named eventName each time the decorated method is entered. The event is sent
 * before the body runs, so it is recorded even if the method later throws.
 */
using System;
using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Aspects;

namespace Solvanex.Analytics.Attributes
{
    [Serializable]
    public class TrackEventAttribute : OnMethodBoundaryAspect
    {
        private readonly string eventName;
        private IAnalyticsStopWatch analyticsStopWatch;

        /// <summary>
        /// Resolved once through the service locator on first entry and shared by every use of this
        /// attribute class.
        /// </summary>
        private static readonly Lazy<IAnalyticsService> AnalyticsService = new Lazy<IAnalyticsService>(() => PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAnalyticsService>());

        public TrackEventAttribute(string eventName)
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

            AnalyticsService.Value.TrackEvent(eventName);
        }
    }
}
