/*
 * Choices for ILightingCorrection.RegionPriorityMode, which defaults to None; each member is
 * stored under its own name.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Lighting
{
    public enum LightingRegionPriorityMode
    {
        [AppKitEnum("None")]
        None,
        [AppKitEnum("Auto")]
        Auto,
        [AppKitEnum("Manual")]
        Manual
    }
}
