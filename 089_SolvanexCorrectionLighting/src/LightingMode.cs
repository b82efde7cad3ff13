/*
 * Lists the modes offered by ILightingCorrection.LightingMode, whose default is SlightV3. Each
 * member has a localized display name and a separate AppKitEnum string that is what gets stored.
 */
using System.ComponentModel;

using PelveNex.CorrectionEngine.Settings.Attributes;

using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Lighting
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum LightingMode
    {
        [LocalizableEnum("Slight")]
        [AppKitEnum("V3Slight")]
        SlightV3,
        [LocalizableEnum("Medium")]
        [AppKitEnum("V3Medium")]
        MediumV3,
        [LocalizableEnum("Strong")]
        [AppKitEnum("V3Strong")]
        StrongV3,
        [LocalizableEnum("Custom")]
        [AppKitEnum("V3Custom")]
		ManualV3,
		/// <summary>
		/// Stored as "Manual", while the V3 custom mode ManualV3 is stored as "V3Custom".
		/// </summary>
		[LocalizableEnum("LandeZa OpticsPro 9")]
        [AppKitEnum("Manual")]
        ManualV2,
        [LocalizableEnum("LandeZa OpticsPro 7")]
        [AppKitEnum("Legacy")]
        Legacy
	}
}
