/*
 * When the noise correction's automatic luminance contrast flag is set and true, the validator
 * forces luminance contrast to 100 during preview and batch item processing.
 */
namespace Solvanex.Correction.Noise.Validator
{
    using System.ComponentModel.Composition;

    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;

    /// <summary>
    /// MEF creates one shared instance of this part per container, and the class holds no fields
    /// between calls.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuminanceContrastValidator : ICorrectionSettingsValidator, ISharedModule, IModuleBase, IExtension
    {
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            ICorrectionParameter luminanceContrastAuto = correctionsParameters.GetCorrectionParameter<INoiseCorrection>(c => c.LuminanceContrastAuto);
            // HasValue is checked first, so an unset flag is never cast and contrast stays
            // unchanged.
            if(luminanceContrastAuto.HasValue && (bool)luminanceContrastAuto.GetValue())
            {
                ICorrectionParameter luminanceContrast = correctionsParameters.GetCorrectionParameter<INoiseCorrection>(c => c.LuminanceContrast);
                luminanceContrast.SetValue(100.0f, true);
            }
        }
    }
}
