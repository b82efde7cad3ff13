/*
 * Exposes a single Active flag as a TNR correction descriptor, shared as one instance per
 * container.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Noise
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TNRCorrection : ITNRCorrection, ICorrectionDescriptor<ITNRCorrection>
    {
        public bool Active { get; set; }
    }
}
