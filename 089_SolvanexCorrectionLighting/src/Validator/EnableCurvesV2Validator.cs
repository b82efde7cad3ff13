/*
 * Shared MEF part that sets the EnableCurvesV2 correction parameter from the matching application
 * setting.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Lighting.Properties;

namespace Solvanex.Correction.Lighting.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EnableCurvesV2Validator : LightingV3CorrectionOptimizationValidatorBase
    {
        [ImportingConstructor]
        public EnableCurvesV2Validator() : this(Settings.Default.EnableCurvesV2)
        {
        }

        /// <summary>
        /// Takes the flag directly instead of reading settings.
        /// </summary>
        internal EnableCurvesV2Validator(bool isEnabled) : base(x => x.EnableCurvesV2, isEnabled)
        {
        }
    }
}
