namespace Solvanex.Correction.Toning.Validators
{
    using System;
    using System.ComponentModel.Composition;
    using Solvanex.Correction.Toning;

    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Interfaces;

    using LandeZaActivation;

    using LandeZa.OpticsPro.Activation.Interfaces;
    using LandeZa.OpticsPro.Activation.Restrictions;
    using ColorModeStyleRestriction = LandeZa.OpticsPro.Activation.Restrictions.ColorModeStyleRestriction;
    using PelveNex;
    using PelveNex.Reactive;

    using PelveNex.Extensibility;

    /// <summary>
    /// Validate the toning settings.
    /// </summary>
    [LandeZaExtension(DisableInheritance = false)]
    [LandeZaActivate(
        SegmentKey = Segments.Default,
        ReactiveFlag = StaticReactiveFlag.Shared)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToningValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// The <see cref="IColorModeStyleRestriction"/>.
        /// </summary>
        private readonly IColorModeStyleRestriction colorModeRestriction;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToningValidator"/> class.
        /// </summary>
        [ImportingConstructor]
        public ToningValidator()
            : this(ColorModeStyleRestriction.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToningValidator"/> class.
        /// </summary>
        /// <param name="colorModeRestriction">The color Mode Restriction.</param>
        internal ToningValidator(IColorModeStyleRestriction colorModeRestriction)
        {
            // The parameterless constructor passes the shared ColorModeStyleRestriction instance,
            // and this overload lets another restriction be supplied.
            if (colorModeRestriction == null)
            {
                throw new ArgumentNullException("colorModeRestriction");
            }

            this.colorModeRestriction = colorModeRestriction;
        }

        /// <summary>
        /// Gets the validator compatibility.
        /// </summary>
        /// <value>
        /// The validator compatibility.
        /// </value>
        public ValidatorCompatibility Compatibility
        {
            get
            {
                return ValidatorCompatibility.All;
            }
        }

        /// <summary>
        /// Validates the settings.
        /// </summary>
        /// <param name="correctionsParameters">The corrections parameters.</param>
        /// <param name="data">The data to consider to valid the settings..</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // Only the single-tone style is checked here; the lowlight and highlight styles used
            // in split mode are left unchanged even when not allowed.
            var toneVariantParameter = correctionsParameters.GetCorrectionParameter<IToningCorrection>(c => c.Toning);
            // With no stored style there is nothing to restrict, so the settings pass through
            // untouched.
            if (toneVariantParameter.HasValue)
            {
                // Disable Active only if the chosen color mode is not permitted.
                var stringColormode = AppKitEnumAttribute.GetValue((ColorToning)toneVariantParameter.GetValue());
                // The restriction works on the serialized AppKit name of the style (for example
                // "Sepia"), not on the enum value, so a renamed AppKitEnum attribute changes what
                // is allowed.
                if (!this.colorModeRestriction.IsColorModeAllowed(stringColormode))
                {
                    var activeParameter = correctionsParameters.GetCorrectionParameter<IToningCorrection>(c => c.Active);
                    if (activeParameter != null)
                    {
                        // Toning is switched off before the style is reset, so a disallowed style
                        // is never left active; both writes pass true as the second argument.
                        activeParameter.SetValue(false, true);
                        // Landscape is used as the fallback style here, not the declared default
                        // BlackAndWhite.
                        toneVariantParameter.SetValue(ColorToning.Landscape, true);
                    }
                }
            }
        }
    }
}
