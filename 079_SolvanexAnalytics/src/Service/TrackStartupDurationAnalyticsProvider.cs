namespace Solvanex.Analytics.Service
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using Solvanex.Analytics.Attributes;
    using Solvanex.Analytics.Interfaces;

    using PostSharp.Aspects;

    /// <summary>
    /// Provides the startup duration contained in <see cref="StartupDurationAnalytics"/>.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AnalyticsImplementation]
    internal class TrackStartupDurationAnalyticsProvider : IAnalyticsProvider
    {
        /// <summary>
        /// Gets the compatibility.
        /// </summary>
        /// <value>
        /// The compatibility.
        /// </value>
        public ProviderCompatibility Compatibility
        {
            // Marks its data for the Startup pass, which AnalyticsService requests when pushing
            // "Session started".
            get { return ProviderCompatibility.Startup; }
        }

        /// <summary>
        /// Gets the analytics from this provider.
        /// </summary>
        /// <returns>
        /// The analytics. Cannot be null.
        /// </returns>
        public IDictionary<string, object> GetAnalytics()
        {
            // Not exported as ISynchronousAnalyticsProvider, so AnalyticsService reads this on the
            // queue thread.
            return TrackStartupDurationAttribute.GetAnalytics();
        }
    }
}
