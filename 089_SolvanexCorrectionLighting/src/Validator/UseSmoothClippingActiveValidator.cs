/*
 * Shared MEF part that writes the UseSmoothClippingActive setting into the matching correction
 * parameter for every validated item.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Lighting.Properties;

namespace Solvanex.Correction.Lighting.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UseSmoothClippingActiveValidator : LightingV3CorrectionOptimizationValidatorBase
    {
        [ImportingConstructor]
        public UseSmoothClippingActiveValidator() : this(Settings.Default.UseSmoothClippingActive)
        {
        }

        /// <summary>
        /// Takes the flag directly instead of reading settings.
        /// </summary>
        internal UseSmoothClippingActiveValidator(bool isEnabled) : base(x => x.UseSmoothClippingActive, isEnabled)
        {
        }
    }
}
