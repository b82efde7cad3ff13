/*
 * Pairs a required name with its own new AsShotFilter, handed out only as an object through the
 * explicit ICorrectionFilter property.
 */
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Filter;
using System;

namespace Solvanex.Correction.Common.CorrectionFilters
{
    public class AsShotCorrectionFilter : ICorrectionFilter, ICloneable
    {
        private readonly AsShotFilter filter;

        public AsShotCorrectionFilter(string correctionName)
        {
            // Null or empty names throw, so Name is never empty.
            if (string.IsNullOrEmpty(correctionName))
                throw new ArgumentException("invalid correction name");

            Name = correctionName;
            filter = new AsShotFilter();
        }

        public string Name { get; private set; }

        object ICorrectionFilter.CorrectionFilter
        {
            get { return filter; }
        }

        #region ICloneable Members

        public object Clone()
        {
            // The clone builds its own AsShotFilter; only Name carries over.
            return new AsShotCorrectionFilter(Name);
        }

        #endregion
    }
}
