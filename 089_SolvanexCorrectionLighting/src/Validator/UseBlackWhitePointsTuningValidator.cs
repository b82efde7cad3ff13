/*
 * Shared MEF part that writes the UseBlackWhitePointsTuning setting into the matching correction
 * parameter, whatever the processed item.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Lighting.Properties;

namespace Solvanex.Correction.Lighting.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UseBlackWhitePointsTuningValidator : LightingV3CorrectionOptimizationValidatorBase
    {
        [ImportingConstructor]
        public UseBlackWhitePointsTuningValidator() : this(Settings.Default.UseBlackWhitePointsTuning)
        {
        }

        /// <summary>
        /// Takes the flag directly instead of reading settings.
        /// </summary>
        internal UseBlackWhitePointsTuningValidator(bool isEnabled) : base(x => x.UseBlackWhitePointsTuning, isEnabled)
        {
        }
    }
}
