/*
 * Exported shared module that supplies a set of named analytics values, with declared
 * compatibility.
 */
using System.Collections.Generic;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Analytics.Interfaces
{
    [ExportModuleType]
    public interface IAnalyticsProvider : ISharedModule
    {
        ProviderCompatibility Compatibility { get; }
        IDictionary<string, object> GetAnalytics();
    }
}
