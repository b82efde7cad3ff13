/*
 * Contrast setting: 0 keeps camera data, 1 to 4 run from high to low.
 */
namespace PelveNex.CorrectionEngine.Metadata
{
    public enum ColorContrastModeType
    {
        ModeContrastOriginal = 0,    // Use data from the camera.
        ModeContrastHigh = 1,
        ModeContrastMedHigh = 2,
        ModeContrastMedLow = 3,
        ModeContrastLow = 4
    }
}
