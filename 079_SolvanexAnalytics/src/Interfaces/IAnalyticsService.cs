/*
 * Entry point that the Track attributes resolve through the service locator; it mirrors the
 * backend calls without a tracking context.
 */
using System;
using System.Collections.Generic;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Analytics.Interfaces
{
    [ExportModuleType]
    public interface IAnalyticsService : IService, ISharedModule
    {
        void TrackEvent(string key);
        void TrackValue(string key, object value);
        void TrackValues(string key, IDictionary<string, object> values);
        void TrackException(Exception exception);
        IAnalyticsStopWatch TrackDuration(string key);
    }
}
