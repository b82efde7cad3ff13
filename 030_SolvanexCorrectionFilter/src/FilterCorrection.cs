/*
 * Shared MEF part holding the three filter settings as plain properties. Keys, defaults and
 * validation are declared on IFilterCorrection.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Filter
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilterCorrection : IFilterCorrection, ICorrectionDescriptor<IFilterCorrection>
    {
        public bool Active { get; set; }
        public ColorModeFilter Filter { get; set; }
        public float FilterIntensity { get; set; }
    }
}
