namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interface which provides a fully corrected bitmap at a specified quality and size.
    /// </summary>
    public interface ICorrectedPreviewProvider
    {
        /// <summary>
        /// Get a corrected bitmap source.
        /// </summary>
        /// <param name="settings">
        /// The correction settings.
        /// </param>
        /// <param name="pixelFormat">
        /// The pixel format.
        /// </param>
        /// <returns>
        /// The bitmap source.
        /// </returns>
        BitmapSource GetCorrectedBitmap(ICorrectionSettings settings, PixelFormat pixelFormat);
    }
}
