using Solvanex.Correction.Noise.Helper;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preferences;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Validators.Abstracts;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Validator
{
    /// <summary>
    /// Validator of prime activation for noise correction on super raw.
    /// A free user can activate noise correction with the high method.
    /// A prime user can activate noise correction with prime method.
    /// </summary>
    public class SuperRawPrimeActivationValidator : ValidatorBase
    {
        public SuperRawPrimeActivationValidator([NotNull] IPrimeFeature primeFeature, [NotNull] IUISettings uiSettings)
        {
            // Asynchronous rule; the UI setting is read when the rule runs, not when the validator
            // is built.
            AddAsyncRule<INoiseCorrection>(c => c.Active, (settings, active, arg) =>
            {
                if (active)
                {
                    var noiseCorrectionHelper = new NoiseCorrectionHelper(CorrectionSettingsService, primeFeature);
                    // A missing TruePrimeFeature setting counts as not visible.
                    var truePrimeFeature = uiSettings.TruePrimeFeature != null && uiSettings.TruePrimeFeature.IsVisible;

                    // The visible setting decides which method is valid: when it is visible only a
                    // licensed, active Prime passes, otherwise only High or unlicensed Prime
                    // passes.
                    if ((!truePrimeFeature && noiseCorrectionHelper.IsHighEnabled(settings)) || 
                        (truePrimeFeature && noiseCorrectionHelper.IsPrimeEnabled(settings)))
                    {
                        return ValidationResult.NoError;
                    }

                    return ValidationResult.Error;
                }
                return ValidationResult.NoError;
            });
        }
    }
}
