/*
 * Saturation setting: 0 keeps the camera's data, and 1 to 4 run from high to low.
 */
namespace PelveNex.CorrectionEngine.Metadata
{
    public enum ColorSaturationModeType
    {
        ModeSaturationOriginal = 0,    // Use data from the camera.
        ModeSaturationHigh = 1,
        ModeSaturationMedHigh = 2,
        ModeSaturationMedLow = 3,
        ModeSaturationLow = 4
    }
}
