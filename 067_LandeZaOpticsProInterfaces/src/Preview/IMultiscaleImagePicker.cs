namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using PelveNex;
    using PelveNex.CorrectionEngine.Interfaces.Color;

    /// <summary>
    /// Provides a multiscale image with a color picker.
    /// </summary>
    public interface IMultiscaleImagePicker : IMultiscaleImage
    {
        /// <summary>
        /// Gets a color of a specified point in the image.
        /// </summary>
        /// <param name="fullScaleX">
        /// The position along the x-axis.
        /// </param>
        /// <param name="fullScaleY">
        /// The position along the y-axis.
        /// </param>
        /// <param name="radius">
        /// The pick size.
        /// </param>
        /// <param name="destColorSpace">
        /// The destination color space.
        /// </param>
        /// <returns>
        /// The picked color. <c>null</c> if the picker is not available.
        /// </returns>
        Color? GetColor(uint fullScaleX, uint fullScaleY, uint radius = 0, IColorSpace destColorSpace = null);
    }
}
