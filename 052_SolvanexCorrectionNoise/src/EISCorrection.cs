/*
 * Exposes a single Active flag as an EIS correction descriptor; the Shared policy gives one
 * instance per container.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Noise
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EISCorrection : IEISCorrection, ICorrectionDescriptor<IEISCorrection>
    {
        public bool Active { get; set; }
    }
}
