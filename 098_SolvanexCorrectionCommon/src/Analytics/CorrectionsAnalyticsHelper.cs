/*
 * Builds the key/value pairs sent to analytics for one correction settings object. The settings
 * service supplies the parameters, and two sets are built from their attributes. Parameters tagged
 * with the activation marker that hold a value contribute their AppKitKey and raw value.
 * Parameters tagged with AnalyticsCorrectionAttribute contribute the attribute's name and its
 * possibly converted value. It is a shared MEF part, so one instance serves all importers.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PostSharp.Patterns.Contracts;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Common.Analytics
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    class CorrectionsAnalyticsHelper : ICorrectionsAnalyticsHelper
    {
        private readonly ICorrectionSettingsService correctionSettingsService;

        [ImportingConstructor]
        public CorrectionsAnalyticsHelper([NotNull] ICorrectionSettingsService correctionSettingsService)
        {
            this.correctionSettingsService = correctionSettingsService;
        }

        public IEnumerable<KeyValuePair<string, object>> GetCorrectionSettingsToPush([NotNull] ICorrectionSettings settings)
        {
            ICorrectionsParameters parameters = this.correctionSettingsService.GetParameters(settings);
            // The query is deferred: HasValue, GetValue and any converter run only when the caller
            // enumerates the result, not when this method returns.
            IEnumerable<KeyValuePair<string, object>> results = GetParameters<AnalyticsCorrectionActivationAttribute>(parameters).Where(x => x.Key.HasValue)
            .Select(x =>  new KeyValuePair<string, object>(x.Key.AppKitKey, x.Key.GetValue()));
            IEnumerable<KeyValuePair<string, object>> values = GetParameters<AnalyticsCorrectionAttribute>(parameters)
            .Select(x => new KeyValuePair<string, object>(x.Value.Name, x.Value.GetValue(x.Key, parameters)));
            // Union drops only pairs equal in both key and value; the same key with two different
            // values appears twice in the output.
            return results.Union(values);
        }

        private IDictionary<ICorrectionParameter, TAttribute> GetParameters<TAttribute>(ICorrectionsParameters parameters) where TAttribute : Attribute
        {
            // Keys are the parameter objects; a parameter carrying several TAttribute instances
            // keeps only the first, and ToDictionary throws if GetCorrection yields the same
            // parameter twice.
            return parameters.GetCorrection().Where(x => x.Attributes.Any(y => y is TAttribute)).ToDictionary(x => x, y => (TAttribute)y.Attributes.First(z => z is TAttribute));
        }
    }
}
