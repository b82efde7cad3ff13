namespace Solvanex.Correction.Toning
{
    using System.ComponentModel;

    using Solvanex.Correction.Toning.Properties;

    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.LocalizationHelpers;

    /// <summary>
    /// Localized version of the lowlight / highlight color toning in a color mode style.
    /// </summary>
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ColorToningLocalized
    {
        /// <summary>
        /// The Black And White color toning.
        /// </summary>
        [LocalizableEnum("B&W")]
        BlackAndWhite,

        /// <summary>
        /// The Landscape filter.
        /// </summary>
        [LocalizableEnum("Landscape")]
        Landscape,

        /// <summary>
        /// The portrait filter.
        /// </summary>
        [LocalizableEnum("Portrait")]
        Portrait,

        /// <summary>
        /// The sepia toning.
        /// </summary>
        [LocalizableEnum("Sepia toning")]
        Sepia,

        /// <summary>
        /// The iron toning.
        /// </summary>
        [LocalizableEnum("Ferric sulfate")]
        Iron,

        /// <summary>
        /// The gold toning.
        /// </summary>
        [LocalizableEnum("Gold")]
        Gold,

        /// <summary>
        /// The selenium toning.
        /// </summary>
        [LocalizableEnum("Selenium")]
        Selenium,

        /// <summary>
        /// The sepia terra.
        /// </summary>
        [LocalizableEnum("Sepia terra")]
        SepiaTerra,

        /// <summary>
        /// The sepia gold.
        /// </summary>
        [LocalizableEnum("Sepia gold")]
        SepiaGold,

        /// <summary>
        /// The sepia style.
        /// </summary>
        [LocalizableEnum("Sepia")]
        SepiaFp,
    }

    /// <summary>
    /// Lowlight / highlight color toning in a color mode style.
    /// </summary>
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ColorToning
    {
        /// <summary>
        /// The Black And White color toning.
        /// </summary>
        [AppKitEnum("BlackAndWhite")]
        BlackAndWhite,

        /// <summary>
        /// The Landscape filter.
        /// </summary>
        [AppKitEnum("Landscape")]
        Landscape,

        /// <summary>
        /// The portrait filter.
        /// </summary>
        [AppKitEnum("Portrait")]
        Portrait,

        /// <summary>
        /// The sepia toning.
        /// </summary>
        [AppKitEnum("Sepia")]
        Sepia,

        /// <summary>
        /// The iron toning.
        /// </summary>
        [AppKitEnum("Iron")]
        Iron,

        /// <summary>
        /// The gold toning.
        /// </summary>
        [AppKitEnum("Gold")]
        Gold,

        /// <summary>
        /// The selenium toning.
        /// </summary>
        [AppKitEnum("Selenium")]
        Selenium,

        /// <summary>
        /// The sepia terra.
        /// </summary>
        [AppKitEnum("SepiaTerra")]
        SepiaTerra,

        /// <summary>
        /// The sepia gold.
        /// </summary>
        [AppKitEnum("SepiaGold")]
        SepiaGold,
    }
}
