/*
 * Localizable enum of hilite recovery modes. Each member carries two names: an AppKitEnum name
 * used when the value is converted for the settings key, and a LocalizableEnum label shown to the
 * user through LocalizedEnumConverter.
 */
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.HiliteRecovery
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum HiliteRecoveryMode
    {
        #region Modes

        /// <summary>
        /// None is the only non-automatic mode. The view model treats any other value as global
        /// auto, and RgbValidator forces None for non-RAW sources.
        /// </summary>
        [AppKitEnum("None"), LocalizableEnum("Manual")]
        None,

        /// <summary>
        /// Slight
        /// </summary>
        [AppKitEnum("SlightHighlightRecovery"), LocalizableEnum("Auto - Highlight Priority - Slight")]
        Slight,

        /// <summary>
        /// Medium
        /// </summary>
        [AppKitEnum("MediumHighlightRecovery"), LocalizableEnum("Auto - Highlight Priority - Medium")]
        Medium,

        /// <summary>
        /// Strong
        /// </summary>
        [AppKitEnum("StrongHighlightRecovery"), LocalizableEnum("Auto - Highlight Priority - Strong")]
        Strong,

        /// <summary>
        /// Center weighted average metering
        /// </summary>
        [AppKitEnum("CenterWeightedMetering"), LocalizableEnum("Auto - Center Weighted Average")]
        AutoExposure

        #endregion
    }
}
