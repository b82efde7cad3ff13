/*
 * Automatic strength levels behind ILightingCorrection.LightingV1Mode, which is kept under the
 * settings key LightingAutoMode and defaults to Slight.
 */
using System.ComponentModel;

using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Lighting
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum LightingV1Mode
    {
        /// <summary>
        /// Display names carry an "Auto - " prefix; the stored AppKitEnum string is the bare name.
        /// </summary>
        [LocalizableEnum("Auto - Slight")]
        [AppKitEnum("Slight")]
        Slight,
        [LocalizableEnum("Auto - Medium")]
        [AppKitEnum("Medium")]
        Medium,
        [LocalizableEnum("Auto - Strong")]
        [AppKitEnum("Strong")]
        Strong
    }
}
