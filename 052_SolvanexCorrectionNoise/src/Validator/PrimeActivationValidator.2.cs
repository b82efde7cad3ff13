using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Validators.Abstracts;
using PostSharp.Patterns.Contracts;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Activation.Interfaces;
using Solvanex.Correction.Noise.Helper;

namespace Solvanex.Correction.Noise.Validator
{
    /// <summary>
    /// Validator of prime activation for noise correction.
    /// A free user can activate noise correction with the high method only.
    /// A prime user can activate noise correction with the high or prime method.
    /// </summary>
    public class PrimeActivationValidator : ValidatorBase
    {
        public PrimeActivationValidator([NotNull] IPrimeFeature primeFeature)
        {
            // Only turning the correction on is checked; switching it off always passes.
            AddRule<INoiseCorrection>(c => c.Active, (settings, active, arg) =>
            {
                if (active)
                {
                    var noiseCorrectionHelper = new NoiseCorrectionHelper(CorrectionSettingsService, primeFeature);
                    // Because IsHighEnabled covers unlicensed Prime, this fails only when the
                    // method is neither High nor Prime or the active flag cannot be read.
                    if (!noiseCorrectionHelper.IsHighEnabled(settings) && !noiseCorrectionHelper.IsPrimeEnabled(settings))
                    {
                        return ValidationResult.Error;
                    }
                }
                return ValidationResult.NoError;
            });
        }
    }
}
