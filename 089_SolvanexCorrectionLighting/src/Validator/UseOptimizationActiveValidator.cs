/*
 * Shared MEF part that writes the UseOptimizationActive setting into the matching correction
 * parameter for every validated item.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Lighting.Properties;

namespace Solvanex.Correction.Lighting.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UseOptimizationActiveValidator : LightingV3CorrectionOptimizationValidatorBase
    {
        [ImportingConstructor]
        public UseOptimizationActiveValidator() : this(Settings.Default.UseOptimizationActive)
        {
        }

        /// <summary>
        /// Takes the flag directly instead of reading settings.
        /// </summary>
        internal UseOptimizationActiveValidator(bool isEnabled) : base(x => x.UseOptimizationActive, isEnabled)
        {
        }
    }
}
