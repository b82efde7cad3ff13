/*
 * Builds the correction overrides for thumbnail rendering. It switches off clipping, noise,
 * chromatic aberration, blur, moiré removal, unsharp mask and dust corrections, and can also force
 * an output ICC profile. The constructor turns the entries into an OverrideFilter held in
 * CorrectionFilter, and ApplyFilters writes them into a settings dictionary. The profile entry has
 * to be added before the OverrideFilter is filled, because SetOverride is only called during
 * construction.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine;
using PelveNex.CorrectionEngine.Filter;

namespace LandeZa.OpticsPro.CorrectionFilters
{
    // Used to filter corrections (override some corrections) in render server
    class ThumbnailCorrectionFilter : ICorrectionFilter
    {
        readonly IDictionary<string, object> filters = new Dictionary<string, object>
		{
			// Clipping filters must not be applied to thumbnail production
            { "ClippingHighlightActive", false }, 
            { "ClippingShadowActive", false }, 
            
            { "NoiseActive", false }, 
            { "ChromaticAberrationActive", false }, 
            { "BlurActive", false }, 
            { "NoiseRemoveMoireActive", false },
            { "UnsharpMaskActive", false }, 
            { "DustActive", false } 
		};

        internal ThumbnailCorrectionFilter(string filterName, string overrideICCProfile = null)
        {
            // A null profile leaves OutputICCProfile out, so neither the override filter nor
            // ApplyFilters touches that setting.
            if (overrideICCProfile != null)
            {
                // The field initializer has already run at this point, so this adds a ninth entry
                // to this instance's eight.
                filters["OutputICCProfile"] = overrideICCProfile;
            }

            var overrideFilter = new OverrideFilter();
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

            foreach (var filter in filters)
            {
                // Existing keys are overwritten and missing ones are added, so the caller's
                // dictionary ends up with every override, including the profile when one was
                // given.
                correctionSettings[filter.Key] = filter.Value;
            }
        }

        /// <summary>
        /// The clone is built from Name and any OutputICCProfile entry, so it holds the same
        /// overrides as this instance.
        /// </summary>
        public object Clone()
        {
            object overrideICCProfile;
            // When no profile was set, TryGetValue leaves the out value null and the as cast keeps
            // it null, so the clone is also built without a profile.
            filters.TryGetValue("OutputICCProfile", out overrideICCProfile);
            return new ThumbnailCorrectionFilter(Name, overrideICCProfile as string);
        }
    }
}
