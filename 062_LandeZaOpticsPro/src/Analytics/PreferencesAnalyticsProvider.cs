/*
 * Reports one preference at startup: whether the automatic module-download window setting is on,
 * read from the UI settings on every GetAnalytics call.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Preferences;
using PelveNex.CorrectionEngine.Collection;
using Solvanex.Analytics.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Analytics
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PreferencesAnalyticsProvider : IAnalyticsProvider
    {
        #region Methods

        public ProviderCompatibility Compatibility => ProviderCompatibility.Startup;
        private readonly IUISettings uiSettings;
        [ImportingConstructor]
        public PreferencesAnalyticsProvider([NotNull] IUISettings uiSettings)
        {
            this.uiSettings = uiSettings;
        }
        public IDictionary<string, object> GetAnalytics()
        {
            // A new dictionary is built on each call, so the reported value reflects the setting
            // at that moment.
            var result = new Dictionary();
            result.Add("Pref - Show auto modules download window", uiSettings.AutoDownloadCAF);
            return result;
        }

        #endregion
    }
}
