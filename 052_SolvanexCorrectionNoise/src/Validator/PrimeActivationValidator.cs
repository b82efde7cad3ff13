/*
 * Makes sure Prime noise removal is never kept while the Prime feature is not activated. At every
 * kind of validation, the activation state is read afresh, and a Prime method is replaced by High.
 * Nothing changes when the feature is activated, when the parameter has no value, or when another
 * method is set.
 */
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Validator
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    internal class PrimeActivationValidator : ICorrectionSettingsValidator, ISharedModule
    {
        [ImportingConstructor]
        public PrimeActivationValidator ([NotNull] IPrimeFeature primeFeature)
        {
            this.primeFeature = primeFeature;
        }

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.All; }
        }

        public void ValidateSettings (ICorrectionsParameters correctionsParameters, object data)
        {
            // Read at each call rather than cached, so activating or deactivating the feature
            // affects the next validation.
            if (!this.primeFeature.IsActivated)
            {
                var noiseMethod = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.NoiseRemovalMethod);
                if (noiseMethod.HasValue && (NoiseRemovalMethod)noiseMethod.GetValue () == NoiseRemovalMethod.Prime)
                {
                    noiseMethod.SetValue (NoiseRemovalMethod.High);
                }
            }
        }

        private readonly IPrimeFeature primeFeature;
    }
}
