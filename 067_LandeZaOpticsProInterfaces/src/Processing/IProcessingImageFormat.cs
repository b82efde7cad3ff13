namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using LandeZa.OpticsPro.Interfaces.Metadata;

    /// <summary>
    /// Define source image (from processing point of view)
    /// </summary>
    public interface IProcessingImageFormat
    {

        /// <summary>
        /// Compute the dimensions of the image format
        /// </summary>
        long Dimensions { get; }

        /// <summary>
        /// Is image raw
        /// </summary>
        bool IsRaw { get; }

        /// <summary>
        /// true if image has multiple frame/layer
        /// </summary>
        bool IsMultiFrame { get; }

        /// <summary>
        /// Pixel format of the source, used with Dimensions to size processing resources.
        /// </summary>
        PixelFormat PixelFormat { get; }
    }
}
