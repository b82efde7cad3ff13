namespace Solvanex.Correction.Framing.Validators
{
    using System;
    using System.ComponentModel.Composition;

    using PostSharp.Extensibility;

    using Solvanex.Correction.Framing.Feature;

    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    
    /// <summary>
    /// Validator for framing activation.
    /// </summary>
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FramingValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// Framing Feature.
        /// </summary>
        private readonly IFramingFeature feature;

        /// <summary>
        /// Initializes a new instance of the <see cref="FramingValidator"/> class.
        /// </summary>
        /// <param name="feature"> The framing feature. </param>
        [ImportingConstructor]
        internal FramingValidator(IFramingFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            this.feature = feature;
        }

        #region Properties / ICorrectionSettingsValidator Membres

        /// <summary>
        /// Gets compatibility for validator.
        /// </summary>
        public ValidatorCompatibility Compatibility
        {
            get
            {
                // Runs for format and file transfer checks, unlike the outside placement
                // validator, which runs for the correction engine.
                return ValidatorCompatibility.WhenBatchProcessingItem | ValidatorCompatibility.WhenLoadingItem;
            }
        }

        /// <summary>
        /// Validates the settings.
        /// </summary>
        /// <param name="correctionsParameters">Correction parameters.</param>
        /// <param name="data">Data.</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // Without the licensed feature, an active framing setting is switched off so it is not
            // applied.
            if (!this.feature.IsActivated)
            {
                var activeParam = correctionsParameters.GetCorrectionParameter<IFramingCorrection>(c => c.Active);
                // Active is only cleared here; it is never turned on.
                if (activeParam.HasValue && (bool)activeParam.GetValue())
                {
                    activeParam.SetValue(false);
                }
            }
        }
        #endregion
    }
}
