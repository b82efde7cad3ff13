namespace Solvanex.Correction.Noise.ViewModel
{
    /// <summary>
    /// Defines the way the color palette fills the coordinates to the target
    /// </summary>
    public enum NoisePaletteViewModelMode
    {
        /// <summary>
        /// Raw is first and so the zero value, making it the default mode.
        /// </summary>
        Raw,
        RGB,
        ManualRGB
    }
}
