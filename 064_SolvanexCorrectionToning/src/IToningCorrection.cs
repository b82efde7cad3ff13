namespace Solvanex.Correction.Toning
{
    using Solvanex.Correction.Common.Analytics;

    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Converters;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.CorrectionEngine.Settings.Validators;

    using System.ComponentModel;
    /// <summary>
    /// Class that handle the toning settings.
    /// </summary>
    public interface IToningCorrection : IBaseCorrection
    {
        /// <summary>
        /// Gets or sets a value indicating whether the toning is activated (true) or not (false)
        /// </summary>
        /// <value>
        /// <c>true</c> if active; otherwise, <c>false</c>.
        /// </value>
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        [AppKitKey("ToningActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        bool Active { get; set; }

        /// <summary>
        /// Gets or sets the toning mode (single or split)
        /// </summary>
        /// <value>
        /// The toning mode.
        /// </value>
        [AppKitKey("ToningMode")]
        [AppKitDefaultValue(Solvanex.Correction.Toning.ToningMode.Single)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        ToningMode ToningMode { get; set; }

        /// <summary>
        /// Gets or sets the highligh lowlights separation (balance)
        /// </summary>
        /// <value>
        /// The highligh lowlights separation.
        /// </value>
        [AppKitKey("HighlighsLowlightsSeparation")]
        [AppKitDefaultValue(0.5f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0.0f, 1.0f)]
        float HighlighsLowlightsSeparation { get; set; }

        /// <summary>
        /// Gets or sets the toning to apply.
        /// </summary>
        [AppKitKey("ColorModeStyle")]
        [AppKitDefaultValue(ColorToning.BlackAndWhite)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        ColorToning Toning { get; set; }

        /// <summary>
        /// Gets or sets the toning intensity to apply.
        /// </summary>
        [AppKitKey("ColorModeStyleIntensity")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0.0f, 200.0f)]
        float ToningIntensity { get; set; }

        /// <summary>
        /// Gets or sets the toning for lowlights.
        /// </summary>
        [AppKitKey("LowlightToningStyle")]
        [AppKitDefaultValue(ColorToning.Gold)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        ColorToning LowlightToning { get; set; }

        /// <summary>
        /// Gets or sets the toning intensity to apply to lowlights.
        /// </summary>
        [AppKitKey("LowlightToningIntensity")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0.0f, 200.0f)]
        float LowlightToningIntensity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [lowlight toning disable desaturation] [disable the desaturation for the lowlights].
        /// </summary>
        [AppKitKey("LowlightToningDisableDesaturation")]
        [AppKitDefaultValue(true)]
        bool LowlightToningDisableDesaturation { get; set; }

        /// <summary>
        /// Gets or sets the highlight toning.
        /// </summary>
        [AppKitKey("HighlightToningStyle")]
        [AppKitDefaultValue(ColorToning.Sepia)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        ColorToning HighlightToning { get; set; }

        /// <summary>
        /// Gets or sets the toning intensity to apply to highlights
        /// </summary>
        [AppKitKey("HighlightToningIntensity")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0.0f, 200.0f)]
        float HighlightToningIntensity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [highlight toning disable desaturation] [disable the desaturation for highlights].
        /// </summary>
        [AppKitKey("HighlightToningDisableDesaturation")]
        [AppKitDefaultValue(true)]
        bool HighlightToningDisableDesaturation { get; set; }
    }

    /// <summary>
    /// The kind of colorization.
    /// </summary>
    public enum ToningMode
    {
        /// <summary>
        /// Single tone.
        /// </summary>
        [AppKitEnum("single")]
        Single,

        /// <summary>
        /// Split toning.
        /// </summary>
        [AppKitEnum("split")]
        Split
    }
}
