/*
 * Exposes an override filter whose constructor sets the "HistogramActive" override to true under a
 * fixed name; Clone builds a new instance with its own, freshly configured filter.
 */
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Filter;
using System;

namespace PelveNex.UI.UI.Viewing
{
    internal class HistogramEnabledCorrectionFilter : ICorrectionFilter, ICloneable
    {
        private readonly OverrideFilter internalFilter = new OverrideFilter();

        public HistogramEnabledCorrectionFilter()
        {
            internalFilter.SetOverride("HistogramActive", true);
        }

        public object CorrectionFilter { get { return internalFilter; } }

        public string Name { get { return "HistogramEnabledCorrectionFilter"; } }

        public object Clone()
        {
            return new HistogramEnabledCorrectionFilter();
        }
    }
}
