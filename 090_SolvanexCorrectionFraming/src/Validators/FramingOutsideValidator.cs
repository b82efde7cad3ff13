/*
 * Turns off the framing-outside flag in a correction's settings when the chosen frame type, looked
 * up in the engine's frame pack, does not allow outside placement. Settings without a frame type
 * or outside flag, or read before the engine settings exist, are left as they are.
 */
namespace Solvanex.Correction.Framing.Validators
{
    using System.ComponentModel.Composition;
    using System.Linq;

    using PostSharp.Extensibility;

    using PelveNex.CorrectionEngine.Initialization;
    using PelveNex.CorrectionEngine.Interfaces.Resources;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;

    /// <summary>
    /// Validator for framing outside.
    /// </summary>
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FramingOutsideValidator : ICorrectionSettingsValidator
    {
        #region Properties / ICorrectionSettingsValidator Membres

        /// <summary>
        /// Gets compatibility for validator.
        /// </summary>
        public ValidatorCompatibility Compatibility
        {
            get
            {
                // Runs for preview and batch processing items; loading items is not among the
                // flags.
                return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem;
            }
        }

        /// <summary>
        /// Validates the settings.
        /// </summary>
        /// <param name="correctionsParameters">Correction parameters.</param>
        /// <param name="data">Data.</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var frameType = correctionsParameters.GetCorrectionParameter<IFramingCorrection>(c => c.FrameType);
            var framingOutside = correctionsParameters.GetCorrectionParameter<IFramingCorrection>(c => c.FramingOutside);

            // Returns without changes if either parameter is unset or the engine settings are not
            // yet available.
            if (!frameType.HasValue || !framingOutside.HasValue || EngineInitializer.Instance.EngineSettings == null)
            {
                return;
            }

            var framePack = EngineInitializer.Instance.EngineSettings.GetFramePack();
            // The enum value is mapped to its pack id through AppKitEnumAttribute, the same
            // mapping FrameViewModel uses.
            var frameTypeId = AppKitEnumAttribute.GetValue((FrameType)frameType.GetValue());
            // If no pack entry has this id, frame is null and the outside flag is kept.
            var frame = framePack.FirstOrDefault(x => x.Id == frameTypeId);

            // For example, a frame with CanBeOutside false and the flag true gets the flag set to
            // false; a flag that is already false is not written.
            if (frame != null && !frame.CanBeOutside && (bool)framingOutside.GetValue())
            {
                framingOutside.SetValue(false);
            }
        }
        #endregion
    }
}
