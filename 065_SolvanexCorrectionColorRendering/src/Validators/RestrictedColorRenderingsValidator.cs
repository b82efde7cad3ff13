namespace Solvanex.Correction.ColorRendering.Validators
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Activation.Restrictions;
    using PelveNex;
    using PelveNex.CorrectionEngine.Settings;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using LandeZaActivation;
    using ColorRenderingRestriction = LandeZa.OpticsPro.Activation.Restrictions.ColorRenderingRestriction;

    /// <summary>
    /// Class to verify whether Restricted Color Renderings are anymore black listed
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RestrictedColorRenderingsValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// The color rendering restriction
        /// </summary>
        private readonly IColorRenderingRestriction colorRenderingRestriction;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestrictedColorRenderingsValidator"/> class.
        /// </summary>
        [ImportingConstructor]
        public RestrictedColorRenderingsValidator()
            : this(SingletonProviderBase<ColorRenderingRestriction, ColorRenderingRestriction>.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestrictedColorRenderingsValidator"/> class.
        /// </summary>
        /// <param name="colorRenderingRestriction">The color rendering restriction.</param>
        /// <exception cref="ArgumentNullException">colorRenderingRestriction</exception>
        internal RestrictedColorRenderingsValidator(IColorRenderingRestriction colorRenderingRestriction)
        {
            // Checked here so a null restriction fails at construction rather than at the first
            // ValidateSettings call.
            if (colorRenderingRestriction == null)
            {
                throw new ArgumentNullException("colorRenderingRestriction");
            }

            this.colorRenderingRestriction = colorRenderingRestriction;
        }

        /// <summary>
        /// Gets the compatibility.
        /// </summary>
        /// <value>
        /// The compatibility flag indicating whether this validator can be run on 
        /// <see cref="ValidatorCompatibility.File">files</see> or on 
        /// <see cref="ValidatorCompatibility.Album">albums</see> or on both (the default option).
        /// </value>
        public ValidatorCompatibility Compatibility
        {
            get
            {
                // Runs on both single files and albums, while RGBValidator runs on albums only.
                return ValidatorCompatibility.All;
            }
        }

        /// <summary>
        /// Validates the settings and removes any validation issues.
        /// </summary>
        /// <param name="correctionsParameters">The corrections parameters.</param>
        /// <param name="data">The data.</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // checking is correction is applied
            ICorrectionParameter correctionApplied = correctionsParameters.GetCorrectionParameter<IColorRenderingCorrection>(c => c.Active);
            // Only an active correction is checked: if Active has no value or is false, the stored
            // rendering is kept even if the restriction would refuse it.
            if (correctionApplied.HasValue
&& correctionApplied.GetValue<bool>())
            {
                // checking if color rendering is restricted
                ICorrectionParameter colorRenderingType = correctionsParameters.GetCorrectionParameter<IColorRenderingCorrection>(c => c.ColorRenderingType);
                if (colorRenderingType.HasValue)
                {
                    // The restriction is asked about the value from the enum's
                    // AppKitEnumAttribute, not the ColorRenderingType value itself.
                    var colorRenderingValue = AppKitEnumAttribute.GetValue((Enum)colorRenderingType.GetValue<ColorRenderingType>());
                    if (colorRenderingRestriction.IsColorRenderingAllowed(colorRenderingValue) == false)
                    {
                        // A refused rendering falls back to Original rather than clearing the
                        // parameter, so the correction stays active.
                        colorRenderingType.SetValue(ColorRenderingType.Original, true);
                    }
                }
            }
        }
    }
}
