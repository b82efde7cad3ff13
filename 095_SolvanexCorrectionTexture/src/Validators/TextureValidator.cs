/*
 * Clears the texture correction when its feature is not activated. Any loaded settings with the
 * texture turned on are switched off, so the correction cannot be applied without a licence.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using Solvanex.Correction.Texture.Feature;
using PelveNex.Extensibility.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Texture.Validators
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TextureValidator : ICorrectionSettingsValidator
    {
        private readonly ITextureFeature feature;

        [ImportingConstructor]
        public TextureValidator(ITextureFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("feature");

            this.feature = feature;
        }

        /// <summary>
        /// Reports compatibility with all settings kinds, so the check runs regardless of where the
        /// settings come from.
        /// </summary>
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.All; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // With the feature activated, nothing is touched. Otherwise only the `Active` flag is
            // changed; the other texture settings are left as they are.
            if (!this.feature.IsActivated)
            {
                ICorrectionParameter paramTexture = correctionsParameters.GetCorrectionParameter<ITextureCorrection>(c => c.Active);
                // Writes only when a value is present and true, so an absent or already-false flag
                // causes no write.
                if (paramTexture.HasValue && (bool)paramTexture.GetValue())
                    paramTexture.SetValue(false, true);
            }
        }
    }
}
