namespace Solvanex.Correction.Noise
{
    /// <summary>
    /// Enum that represent the noise removal methods
    /// </summary>
    public enum NoiseRemovalMethod
    {
        /// <summary>
        /// Undefined maps to the empty key string and is the zero value, so it is the default for
        /// an unset field.
        /// </summary>
        [PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnum("")] Undefined,
        /// <summary>
        /// Declaration order is relied on by the combo box, so High must stay before Prime; the
        /// AppKit strings, not member names, are what is stored.
        /// </summary>
        [PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnum("standard")] High, // ordred for combo behavior.

        [PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnum("ultra")] Prime // ordred for combo behavior.
    };
}
