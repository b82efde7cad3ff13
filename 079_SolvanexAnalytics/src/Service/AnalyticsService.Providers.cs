namespace Solvanex.Analytics.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Solvanex.Analytics.Interfaces;
    using Solvanex.Analytics.Log;

    using LandeZa.OpticsPro.DopCommon.Extensions;

    using PelveNex.Logger.Extension;

    internal partial class AnalyticsService
    {
        /// <summary>
        /// Merges, in order, the data of the providers whose Compatibility shares a flag with
        /// <paramref name="compatibility"/>; a later provider's key wins, and a provider that
        /// throws is logged and skipped.
        /// </summary>
        private static IDictionary<string, object> GetAnalyticsFromProviders(ProviderCompatibility compatibility, IEnumerable<IAnalyticsProvider> providers)
        {
            var analytics = new Dictionary<string, object>();
            foreach (var provider in providers.Where(x => (x.Compatibility & compatibility) != ProviderCompatibility.Undefined))
            {
                try
                {
                    analytics.AddRange(provider.GetAnalytics());
                }
                catch (Exception exception)
                {
                    Log.Helper.Analytics().Warn(exception, "Could not get analytics from provider {0}", provider);
                }
            }

            return analytics;
        }
    }
}
