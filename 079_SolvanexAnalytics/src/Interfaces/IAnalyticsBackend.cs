/*
 * Contract for an exported shared module that receives tracked data, each call carrying an
 * ITrackingContext.
 */
using System;
using System.Collections.Generic;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Analytics.Interfaces
{
    [ExportModuleType]
    public interface IAnalyticsBackend : ISharedModule
    {
        void Start();
        void Stop();
        void TrackValues(string key, IDictionary<string, object> values, ITrackingContext context);
        void TrackException(Exception exception, ITrackingContext context);

        /// <summary>
        /// Returns a stopwatch for the caller to dispose or cancel.
        /// </summary>
        IAnalyticsStopWatch TrackDuration(string key, ITrackingContext context);
    }
}
