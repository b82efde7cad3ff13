/*
 * Wraps a new default filter object behind the correction-filter interface under a caller-given
 * display name; Clone builds a new wrapper with the same name and its own filter instance.
 */
using LandeZa.OpticsPro.Interfaces.Preview;
using System;
using PelveNex.CorrectionEngine.Filter;
using PelveNex.CorrectionEngine.Interfaces.Agent;

namespace PelveNex.UI.UI.Viewing
{
    public class EmptyCorrectionFilter : ICorrectionFilter, ICloneable
    {
        private readonly IFilter emptyFilter = new DefaultFilter();

        public EmptyCorrectionFilter(string displayName)
        {
            Name = displayName;
        }

        public string Name { get; private set; }
        public object CorrectionFilter { get { return emptyFilter; } }

        public object Clone()
        {
            return new EmptyCorrectionFilter(Name);
        }
    }
}
