/*
 * Lists the EIS alignment modes; each AppKitEnum attribute gives the string that names its mode in
 * settings.
 */
namespace Solvanex.Correction.Noise
{
    public enum EISAlignMode
    {
        /// <summary>
        /// Zero is the default of any unset enum field, so an unset mode reads as Undefined.
        /// </summary>
        [PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnum("")]
        Undefined = 0,
        [PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnum("AlignNone")]
        None = 1,
        [PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnum("AlignNearestNeighbors")]
        NearestNeighbors = 2,
        [PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnum("AlignCrop")]
        Crop = 3
    };
}
