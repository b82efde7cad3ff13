using PelveNex.CorrectionEngine.Settings.Attributes;
// ReSharper disable InconsistentNaming

namespace Solvanex.Correction.CreativeBlur
{
    public enum CreativeBlurMode
    {
        /// <summary>
        /// These strings are the values stored in the settings, so renaming an enum member is safe
        /// only if its string stays the same.
        /// </summary>
        [AppKitEnum("Vignetting")] Vignetting,
        [AppKitEnum("SoftFocus")] SoftFocus
    }
}
