/*
 * Holds a fixed set of correction overrides for preview rendering and hands them out in two ways.
 * The constructor turns every entry into an OverrideFilter, which is exposed as CorrectionFilter.
 * ApplyFilters writes the same entries into a caller's settings dictionary. Both paths read the
 * one dictionary, so an entry added there reaches both.
 */
using System;
using System.Collections.Generic;
using PelveNex.CorrectionEngine;
using PelveNex.CorrectionEngine.Properties;
using PelveNex.CorrectionEngine.Filter;
using PelveNex.Extensions;
using LandeZa.OpticsPro.Interfaces.Preview;

namespace LandeZa.OpticsPro.CorrectionFilters
{
    public class PreviewCorrectionFilters : ICorrectionFilter
    {
        readonly IDictionary<string, object> filters = new Dictionary<string, object>
		{
            // Override for past issues
            { "OutputICCProfile", "AdobeRGB" }, 

            // Clipping filters need to be deactivated for preview, otherwise Preview Panel will not have the desired effect on overexposure.
            { "ClippingHighlightActive", false }, 
            { "ClippingShadowActive", false } 
        };

        public PreviewCorrectionFilters(string filterName)
        {
            var overrideFilter = new OverrideFilter();


            // Each dictionary entry becomes one override on the engine filter built here.
            foreach (var filter in filters)
            {
               overrideFilter.SetOverride(filter.Key, filter.Value);
            }
            this.Name = filterName;
            this.CorrectionFilter = overrideFilter;
        }

        public object CorrectionFilter { get; private set; }

        public string Name { get; private set; }

        public void ApplyFilters(IDictionary<string, object> correctionSettings)
        {
            if (correctionSettings == null)
            {
                throw new ArgumentNullException(nameof(correctionSettings));
            }

            // The indexer adds a missing key or replaces an existing one, so a caller's
            // ClippingHighlightActive = true ends up false.
            foreach (var filter in filters)
            {
                correctionSettings[filter.Key] = filter.Value;
            }
        }

        /// <summary>
        /// The overrides never vary, so the Name alone is enough to rebuild an equal filter.
        /// </summary>
        public object Clone()
        {
            return new PreviewCorrectionFilters(Name);
        }
    }
}
