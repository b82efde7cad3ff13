/*
 * Settings object for the hilite recovery correction, exported as one shared MEF part, holding the
 * active flag, mode, user exposure bias and analysis-computed bias.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings;

namespace Solvanex.Correction.HiliteRecovery
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HiliteRecoveryCorrection : IHiliteRecoveryCorrection, PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionDescriptor<IHiliteRecoveryCorrection>
    {
        public bool Active { get; set; }

        public HiliteRecoveryMode Mode { get; set; }

        public float ExposureBias { get; set; }

        public float ExposureBiasOutput { get; set; }
    }
}
