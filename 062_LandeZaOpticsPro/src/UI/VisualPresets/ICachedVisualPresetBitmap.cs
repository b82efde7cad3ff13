using System.Windows.Media.Imaging;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    /// <summary>
    /// An interface for a Bitmap that caches an image according to width/height and hash of the original image
    /// </summary>
    public interface ICachedVisualPresetBitmap
    {
        /// <summary>
        /// Bitmap rendered for one width and height of the source image.
        /// </summary>
        BitmapSource Bitmap { get; }
        /// <summary>
        /// Hash of the source image, compared to decide whether the cached bitmap can be reused.
        /// </summary>
        long Hash { get; }
    }
}
