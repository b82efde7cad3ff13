/*
 * Builds a comparison view of a set of correction settings. It starts from the service's
 * no-correction settings with an empty override dictionary. When crop comparison is requested, it
 * copies in the source's crop, perspective and horizon values that are set. After construction it
 * listens to the source's SettingsChanged event and refreshes each copied key from the source.
 * Dispose detaches that handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensions;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    public class ComparisonCorrectionSettings : CorrectionSettings, IDisposable
    {
        /// <summary>
        /// Matched against CorrectionType.Name, which is the short type name, so a type with one of
        /// these names in any namespace also matches.
        /// </summary>
        private static readonly HashSet<string> GeometricalCorrectionNames = new HashSet<string>
        {
            "ICropCorrection",
            "IPerspectiveCorrection",
            "IHorizonCorrection"
        };

        private readonly ICorrectionSettings sourceSettings;

        public ComparisonCorrectionSettings([NotNull] ICorrectionSettings sourceSettings, [NotNull] ICorrectionSettingsService correctionSettingsService, bool comparisonWithCrop)
            : base(correctionSettingsService.NoCorrectionSettings, new PelveNex.CorrectionEngine.Collection.Dictionary())
        {
            this.sourceSettings = sourceSettings;

            ApplyGeometricalSettings(correctionSettingsService, comparisonWithCrop);

            RegisterEvents();
        }

        public void Dispose()
        {
            UnregisterEvents();
        }

        private void OnSettingsChanged(ICorrectionSettings sender)
        {
            // Walks a snapshot of the keys because Overrides is written inside the loop. Only keys
            // copied at construction are refreshed, and a key the source no longer has keeps its
            // previous value.
            foreach (var key in Overrides.Keys.ToArray())
            {
                object val;
                if (sourceSettings.TryGetValue(key, out val))
                {
                    Overrides[key] = val;
                }
            }
        }

        private void ApplyGeometricalSettings(ICorrectionSettingsService correctionSettingsService, bool comparisonWithCrop)
        {
            if (comparisonWithCrop)
            {
                correctionSettingsService.GetParameters(sourceSettings)
                                         .GetCorrection()
                                         .Where(x => GeometricalCorrectionNames.Contains(x.CorrectionType.Name))
                                         .Where(x => x.HasValue)
                                         .ForEach(x => Overrides[x.AppKitKey] = sourceSettings[x.AppKitKey]);
            }
        }

        private void RegisterEvents()
        {
            sourceSettings.SettingsChanged += OnSettingsChanged;
        }

        private void UnregisterEvents()
        {
            sourceSettings.SettingsChanged -= OnSettingsChanged;
        }
    }
}
