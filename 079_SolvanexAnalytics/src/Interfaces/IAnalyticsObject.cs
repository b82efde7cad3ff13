/*
 * Payload store that AnalyticsObjectAttribute adds to classes; dynamic getters run on each payload
 * read.
 */
using System;
using System.Collections.Generic;

namespace Solvanex.Analytics.Interfaces
{
    public interface IAnalyticsObject
    {
        void RegisterPayload(string key, object value);
        void RegisterDynamicPayload(string key, Func<object> getter);
        IDictionary<string, object> GetAnalyticsPayload();
    }
}
