/*
 * Has the same wrapper shape as CorrectionFilter but wraps the engine's PartialCorrectionFilter,
 * which is exposed only through the explicit ICorrectionFilter.CorrectionFilter property.
 */
#region Using directives
using System;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Filter;
#endregion

namespace Solvanex.Correction.Common.CorrectionFilters
{
    public class PartialCorrectionFilter : ICorrectionFilter
    {
        /// <summary>
        /// The type is fully qualified because this class has the same simple name as the engine
        /// type it wraps.
        /// </summary>
        private readonly PelveNex.CorrectionEngine.Filter.PartialCorrectionFilter filter;

        public PartialCorrectionFilter(string correctionName)
        {
            if (string.IsNullOrEmpty(correctionName))
            {
                throw new ArgumentException("invalid correction name");
            }

            this.Name = correctionName;
            this.filter = new PelveNex.CorrectionEngine.Filter.PartialCorrectionFilter(correctionName);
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
            // Creates a new wrapper and a new engine filter from the stored name; nothing else is
            // copied.
            return new PartialCorrectionFilter(this.Name);
        }
    }
}
