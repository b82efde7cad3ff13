/*
 * Wraps an engine SimpleCorrectionFilter created from a correction name and hands it out only
 * through the explicit ICorrectionFilter.CorrectionFilter property.
 */
#region Using directives

using System;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Filter;

#endregion

namespace Solvanex.Correction.Common.CorrectionFilters
{
    public class CorrectionFilter : ICorrectionFilter
    {
        private readonly SimpleCorrectionFilter filter;

        public CorrectionFilter(string correctionName)
        {
            // A null or empty name throws here, so every instance carries a usable name for Clone.
            if (string.IsNullOrEmpty(correctionName))
            {
                throw new ArgumentException("invalid correction name");
            }

            this.Name = correctionName;
            this.filter = new SimpleCorrectionFilter(correctionName);
        }

        #region Properties
        public string Name
        {
            get;
            private set;
        }

        object ICorrectionFilter.CorrectionFilter
        {
            get
            {
                return this.filter;
            }
        }
        #endregion

        public object Clone()
        {
            // Builds a fresh engine filter from the name instead of sharing this one.
            return new CorrectionFilter(this.Name);
        }
    }
}
