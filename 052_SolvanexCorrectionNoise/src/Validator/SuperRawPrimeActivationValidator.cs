/*
 * Switches the noise-removal method to Prime when an item is loaded, if four conditions all hold.
 * The Prime feature must be activated, and the user interface setting ForcePrimeOnSuperRAW must be
 * on. The item's source must also expose non-null metadata, and that metadata must report a
 * multi-frame image. Any other item, or data that is not an IDopItem, leaves the settings
 * unchanged. The method is set without checking its current value, so it overrides a method that
 * was chosen earlier.
 */
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Preferences;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Validator
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    internal class SuperRawPrimeActivationValidator : ICorrectionSettingsValidator, ISharedModule
    {
        [ImportingConstructor]
        public SuperRawPrimeActivationValidator ([NotNull] IPrimeFeature primeFeature, [NotNull] IUISettings settings)
        {
            this.primeFeature = primeFeature;
            this.settings = settings;
        }

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenLoadingItem; }
        }

        public void ValidateSettings (ICorrectionsParameters correctionsParameters, [NotNull] object data)
        {
            // Both the activation state and the UI setting are read at each call, so changes take
            // effect on the next item that is loaded.
            if (this.primeFeature.IsActivated)
            {
                var item = data as IDopItem;
                if (item != null)
                {
                    // Casts to IDopMetadataHolder rather than a single-source type, so any source
                    // that carries metadata can qualify.
                    var dopSource = item.Source as IDopMetadataHolder;
                    if (this.settings.ForcePrimeOnSuperRAW && dopSource != null && dopSource.Metadata != null && dopSource.Metadata.IsMultiFrame)
                    {
                        // Unlike the other validators, this writes without a HasValue check, so
                        // Prime is set even when the parameter had no stored value.
                        correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.NoiseRemovalMethod).
                            SetValue (NoiseRemovalMethod.Prime);
                    }
                }
            }
        }

        private readonly IPrimeFeature primeFeature;
        private readonly IUISettings settings;
    }
}
