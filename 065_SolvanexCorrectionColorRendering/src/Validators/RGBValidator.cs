namespace Solvanex.Correction.ColorRendering.Validators
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Activation.Restrictions;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;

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
    public class RGBValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// The color rendering restriction
        /// </summary>
        private readonly IColorRenderingRestriction colorRenderingRestriction;

        /// <summary>
        /// Initializes a new instance of the <see cref="RGBValidator"/> class.
        /// </summary>
        [ImportingConstructor]
        public RGBValidator()
            : this(SingletonProviderBase<ColorRenderingRestriction, ColorRenderingRestriction>.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RGBValidator"/> class.
        /// </summary>
        /// <param name="colorRenderingRestriction">The color rendering restriction.</param>
        /// <exception cref="ArgumentNullException">colorRenderingRestriction</exception>
        internal RGBValidator(IColorRenderingRestriction colorRenderingRestriction)
        {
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
                // Album only; RestrictedColorRenderingsValidator covers files as well.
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
            // Only a single-source item with non-raw metadata is checked; null data, other data
            // types and multi-source items leave the settings untouched.
            var item = data as IDopItem;
            if (item == null) return;

            var dopSingleSource = item.Source as IDopSingleSource;
            if (dopSingleSource == null) return;

            // Raw images are skipped here.
            if (dopSingleSource.Metadata.IsRaw) return;

            // Color Rendering
            ICorrectionParameter colorRenderingType =
                correctionsParameters.GetCorrectionParameter<IColorRenderingCorrection>(c => c.ColorRenderingType);
            // Unlike RestrictedColorRenderingsValidator, the Active flag is not read, so the
            // rendering is reset even when the correction is off.
            if (colorRenderingType.HasValue)
            {
                // The cast is unchecked: a stored value that is not a boxed ColorRenderingType
                // throws InvalidCastException.
                var colorRenderingValue = AppKitEnumAttribute.GetValue((ColorRenderingType)colorRenderingType.GetValue());
                if (colorRenderingRestriction.IsColorRenderingAllowed(colorRenderingValue) == false)
                {
                    // Same fallback as the file validator: Original replaces any refused
                    // rendering.
                    colorRenderingType.SetValue(ColorRenderingType.Original, true);
                }
            }
        }
    }
}
